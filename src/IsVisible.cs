/*
 * Dissolves an object in once a camera first sees its renderer. It moves the object to layer 0 and
 * lowers the material's _DissolveAmount by 0.4 per second, which takes 2.5 seconds from 1. At 0 it
 * stops for good.
 */
using UnityEngine;

public class IsVisible : MonoBehaviour
{
    float dissolvingStage;
    bool hasPopped;
    Renderer m_Renderer;

    // Start is called before the first frame update
    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        dissolvingStage = m_Renderer.material.GetFloat("_DissolveAmount");
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasPopped && m_Renderer.isVisible)
        {
            gameObject.layer = 0;
            dissolvingStage -= Time.deltaTime * 0.4f;
            m_Renderer.material.SetFloat("_DissolveAmount", dissolvingStage);
            if(dissolvingStage <= 0)
            {
                dissolvingStage = 0;
                m_Renderer.material.SetFloat("_DissolveAmount", dissolvingStage);
                hasPopped = true;                
            }         
        }       
    }
}
