/*
 * Adds a MeshCollider to every leaf transform under this object, walking the hierarchy by starting
 * one coroutine for each child that has children of its own.
 */
using System.Collections;
using UnityEngine;

public class MeshColliderScript : MonoBehaviour
{
    public void AddMeshCollider()
    {
        StartCoroutine(OverrideAllChildren(transform));
    }

    public IEnumerator OverrideAllChildren(Transform pTransform)
    {
        foreach (Transform _child in pTransform)
        {
            if(_child.childCount == 0)
            {
                _child.gameObject.AddComponent<MeshCollider>();
            }            
            if (HasChildren(_child))
            {
                // StartCoroutine runs each nested call up to its first yield at once, so the whole
                // tree is handled in the same frame as AddMeshCollider.
                StartCoroutine(OverrideAllChildren(_child));
            }
        }
        yield return true;
    }
    public bool HasChildren(Transform pTransform)
    {
        int count = 0;
        foreach (Transform _child in pTransform)
        {
            count++;
        }
        if(count > 0)
        {
            return true;
        }

        return false;
    }

    public int CountChildren(Transform pTransform)
    {
        int count = 0;
        foreach (Transform _child in pTransform)
        {
            count++;
        }
        return count;
    }


}
