/*
 * Renders a single character model to an offscreen texture for UI previews. Init creates the
 * texture once (1024x1024, ARGB32, 16-bit depth buffer) and points the preview camera at it with a
 * transparent background. GetRenderTexture returns null until SetMeshPreview has run Init.
 */
using UnityEngine;

public class PreviewChar : MonoBehaviour
{
    public GameObject greenMan;
    public GameObject redMan;
    public GameObject greenWoman;
    public GameObject redWoman;

    public Transform posChar;
    public GameObject planeBackGround;
    GameObject currentMesh;
    RenderTexture renderTexture;
    public Material redMaterial;
    public Material greenMaterial;
    public Camera cam;

    /// <summary>
    /// The texture is released and destroyed explicitly since destroying the object frees neither.
    /// </summary>
    void OnDestroy()
    {
        if(renderTexture != null && renderTexture.IsCreated())
        {
            renderTexture.Release();
            Destroy(renderTexture);
            renderTexture = null;
        }
    }

    public void SetMeshPreview(int idChar, int idTeam,string anim)
    {
        Init();
        if(currentMesh != null)
        {
            Destroy(currentMesh);
        }
        // Character id 0 selects the Man prefabs and any other id the Woman ones. Team 0 selects
        // the red variant and background material, and any other team the green ones.
        if(idChar == 0)
        {
            if(idTeam == 0)
            {
                currentMesh = Instantiate(redMan,posChar.position,posChar.rotation);
                planeBackGround.GetComponent<MeshRenderer>().material = redMaterial; 
            }
            else
            {
                currentMesh = Instantiate(greenMan,posChar.position,posChar.rotation);
                planeBackGround.GetComponent<MeshRenderer>().material = greenMaterial;
            }
        }
        else
        {
            if(idTeam == 0)
            {
                currentMesh = Instantiate(redWoman,posChar.position,posChar.rotation);
                planeBackGround.GetComponent<MeshRenderer>().material = redMaterial; 
            }
            else
            {
                currentMesh = Instantiate(greenWoman,posChar.position,posChar.rotation);
                planeBackGround.GetComponent<MeshRenderer>().material = greenMaterial;
            }
        }
        // Parenting keeps the model under this preview so it is destroyed along with it; the
        // trigger starts the requested animation on the new instance.
        currentMesh.transform.parent = transform;
        currentMesh.GetComponent<Animator>().SetTrigger(anim);
    }

    public RenderTexture GetRenderTexture()
    {
        return renderTexture;
    }

    void Init()
    {
        if(renderTexture!=null)
        {
            return;
        }
        renderTexture = new RenderTexture(1024,1024,16,RenderTextureFormat.ARGB32);
        renderTexture.Create();
        cam.targetTexture = renderTexture;
        cam.backgroundColor = Color.clear;

    }
}
