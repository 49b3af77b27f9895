/*
 * Each frame, even in edit mode, this feeds shaders this object's reversed forward axis and the
 * light's intensity.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DirectionalLightShader : MonoBehaviour
{
    [SerializeField]
    private Light dirLight = null;

    void Update()
    {
        Shader.SetGlobalVector("_LightDirectionVec", -transform.forward);
        Shader.SetGlobalFloat("_LightIntensity", dirLight.intensity);
    }
}
