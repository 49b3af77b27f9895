using UnityEngine;

public class JumpPoussiere : MonoBehaviour
{

    //on recuprere le component particulesystem
    [SerializeField]
    private ParticleSystem poupou;
    [SerializeField]
    private ParticleSystem poupou2;

    // Use this for initialization
    void Start()
    {
        poupou.maxParticles = 1;
        poupou2.maxParticles = 100;
    }

    /// <summary>
    /// Plays both dust systems at once; the first is capped to one particle.
    /// </summary>
    void FonctionJumpFX()
    {
        poupou.Play();
        poupou2.Play();
    }
}
