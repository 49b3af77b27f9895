/*
 * Places a pointer on a horizontal circle of radius `radius` around `reference`, in the target's
 * direction and raised by `height`, and aims it at the target. The mesh is hidden while the target
 * is within radius·√2. A null target deactivates the object until SetTarget passes a non-null one.
 */
using UnityEngine;

public class TargetDirectionHelp : MonoBehaviour {
    public Transform reference;
    public float radius;
    public float height;
    public GameObject target;

    MeshRenderer meshRenderer;

    // Use this for initialization
    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (target == null)
        {
            gameObject.SetActive(false);
            return;
        }

        Vector3 vec = target.transform.position - reference.position;
        // Squared distances are compared. Example: with radius 2 the threshold is 8, so the
        // pointer shows beyond about 2.83 units.
        if (vec.sqrMagnitude > radius * radius * 2)
        {
            meshRenderer.enabled = true;

            vec.Normalize();
            // y is zeroed after normalizing, so the placement offset is shorter than `radius` when
            // the target sits above or below the reference.
            vec.y = 0;

            Vector3 pos = vec * radius + reference.position;
            transform.position = pos + Vector3.up * height;

            vec = target.transform.position - transform.position;
            transform.rotation = Quaternion.LookRotation(vec.normalized);
        }
        else {
            meshRenderer.enabled = false;
        }
    }

    public void SetTarget(GameObject go)
    {
        target = go;
        if (go != null)
        {
            gameObject.SetActive(true);
        }
        
    }
}
