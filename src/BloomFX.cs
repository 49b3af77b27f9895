/*
 * Runs three shader passes over the camera image each frame. The source goes through the contrast
 * material into a half-size temporary texture. That result goes through the X material into a
 * second temporary texture. The Y material then writes to the destination, with the untouched
 * source bound as _SourceTex. The three materials are created on first use and kept for later
 * frames.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BloomFX : MonoBehaviour
{
    public Shader FXShaderFlouX;
    public Shader FXShaderFlouY;
    public Shader FXShaderContrast;

    private Material FXMaterialFlouX;
    private Material FXMaterialFlouY;
    private Material FXMaterialContrast;

    private void CreateMaterials()
    {
        // Each material is built only while null, so it is reused across frames; HideAndDontSave
        // keeps it out of the hierarchy and out of saved scenes.
        if (FXMaterialFlouX == null)
        {
            FXMaterialFlouX = new Material(FXShaderFlouX);
            FXMaterialFlouX.hideFlags = HideFlags.HideAndDontSave;
        }
        if (FXMaterialFlouY == null)
        {
            FXMaterialFlouY = new Material(FXShaderFlouY);
            FXMaterialFlouY.hideFlags = HideFlags.HideAndDontSave;
        }
        if (FXMaterialContrast == null)
        {
            FXMaterialContrast = new Material(FXShaderContrast);
            FXMaterialContrast.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CreateMaterials();

        // Integer halving, so a 1921x1081 screen gives 960x540 targets.
        RenderTexture rt1 = RenderTexture.GetTemporary(Screen.width/2, Screen.height/2);
        RenderTexture rt2 = RenderTexture.GetTemporary(Screen.width/2, Screen.height/2);
        
        Graphics.Blit(source, rt1, FXMaterialContrast);
        Graphics.Blit(rt1, rt2, FXMaterialFlouX);
        FXMaterialFlouY.SetTexture("_SourceTex", source);
        Graphics.Blit(rt2, destination, FXMaterialFlouY);

        // Both temporaries go back to the pool every frame.
        RenderTexture.ReleaseTemporary(rt1);
        RenderTexture.ReleaseTemporary(rt2);
    }
}
