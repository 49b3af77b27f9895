/*
 * Runs a full-screen pass that needs scene depth. It turns on the camera's depth texture and
 * builds the view-projection matrix. Its inverse goes to the shader as _InvMatrix before the blit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DepthFX : MonoBehaviour
{
    public Shader FXShader;

    private Material FXMaterial;

    private void CreateMaterials()
    {
        if (FXMaterial == null)
        {
            FXMaterial = new Material(FXShader);
            FXMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CreateMaterials();

        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;

        bool isD3D = SystemInfo.graphicsDeviceVersion.IndexOf("Direct3D") > -1;
        Matrix4x4 matrix = GetComponent<Camera>().worldToCameraMatrix;
        Matrix4x4 projection = GetComponent<Camera>().projectionMatrix;

        if (isD3D)
        {
            // On Direct3D, sets row 2 to the average of rows 2 and 3, mapping clip z/w from -1..1
            // to 0..1 so the inverse matches that depth range.
            for (int i = 0; i < 4; i++)
                projection[2 , i] = projection[2 , i] *  0.5f + projection[3 , i] *  0.5f;
        }
        
        Matrix4x4 depthVp = projection * matrix;
        FXMaterial.SetMatrix("_InvMatrix", depthVp.inverse);

        Graphics.Blit(source, destination, FXMaterial);
    }
}
