using UnityEngine;

public class TestShader : MonoBehaviour
{
    private MeshRenderer mesh;
    private float dissolve;
    // Start is called before the first frame update
    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        // material makes a per-renderer copy, so changes affect only this object.
        dissolve = mesh.material.GetFloat("_DissolveAmount");
    }

    // Update is called once per frame
    void Update()
    {
        // Drops by 0.7 per second with no lower bound.
        dissolve -= 0.7f * Time.deltaTime;
        mesh.material.SetFloat("_DissolveAmount", dissolve);
    }
}
