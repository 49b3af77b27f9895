/*
 * Pools PreviewChar objects. GetPreview reuses the first inactive preview or creates a new one,
 * and ReleasePreview and ClearPreviews destroy previews.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreviewCharacterManager : MonoBehaviour
{
    public static PreviewCharacterManager sInstance;

    List<PreviewChar> previewsList = new List<PreviewChar>();
    int nbPreviewsCreated;

    public GameObject previewPrefab;

    void Awake()
    {
        sInstance = this;
    }

    void OnDestroy()
    {
        // Destroying the manager destroys every pooled preview before the static reference is
        // cleared.
        sInstance.ClearPreviews();
        sInstance = null;
    }

    public PreviewChar GetPreview(int idChar,int idTeam,string anim)
    {
        PreviewChar preview;
        foreach (var prev in previewsList)
        {
            if(!prev.gameObject.activeInHierarchy)
            {
                prev.gameObject.SetActive(true);
                prev.SetMeshPreview(idChar,idTeam,anim);
                return prev;
            }
        }
        preview = (Instantiate(previewPrefab,transform)).GetComponent<PreviewChar>();
        // Each new preview is placed 10 units further along x at height 200, so the third one
        // created sits at (20, 200, 0). The counter never decreases, so positions stay distinct
        // after releases.
        preview.transform.position = new Vector3(nbPreviewsCreated++*10,200,0);
        previewsList.Add(preview);
        preview.SetMeshPreview(idChar,idTeam,anim);
        return preview;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ReleasePreview(PreviewChar preview)
    {
        if(previewsList.Contains(preview))
        {
            previewsList.Remove(preview);
            Destroy(preview.gameObject);
        }
    }

    public void ClearPreviews()
    {
        foreach (var prev in previewsList)
        {
            Destroy(prev.gameObject);
        }
        previewsList.Clear();
    }
}
