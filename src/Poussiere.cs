using UnityEngine;

public class poussiere : MonoBehaviour
{
    private ParticleSystem poupou;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        poupou = GetComponentInChildren<ParticleSystem>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(rb.velocity.x);
        // Any nonzero x velocity, however small, allows one particle; zero x velocity caps the
        // system at none.
        if(rb.velocity.x != 0)
        {
            poupou.maxParticles = 1;
        }
        else
        {
            poupou.maxParticles = 0;
        }
        
        
    }
}
