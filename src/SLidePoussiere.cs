/*
 * Sets a child particle system's dust from the parent SportsMan. Emission runs only while
 * forwardVelocity is exactly 10 and landed is true; otherwise it is zeroed. A slide starts a timer
 * that switches light dust to a heavy burst from 0.5 to 1.3 seconds.
 */
using UnityEngine;
using JalsaFen;

public class SLidePoussiere : MonoBehaviour
{
    private ParticleSystem poupou;

    private SportsMan sportMan;
    private float petitTemps;
    private bool bollPetitTemps;
    private bool besoindetoi;
    // Start is called before the first frame update
    private void Start()
    {
        poupou = GetComponentInChildren<ParticleSystem>();
        sportMan = transform.GetComponentInParent<SportsMan>();
        var emission = poupou.emission;
        emission.rateOverTime = 0;
        petitTemps = 0;
        bollPetitTemps = false;
        besoindetoi = false;

    }

    // Update is called once per frame
    void Update()
    {
        if(besoindetoi == true)
        {
            petitTemps += Time.deltaTime;
        }
        // Example: a slide at t=0 gives light dust until the timer passes 0.5, then heavy dust
        // until it passes 1.3. Then all flags clear, and a slide still in progress re-arms the
        // timer in the same frame.
        if(petitTemps > 0.5)
        {
            bollPetitTemps = true;
            
        }
        if (petitTemps > 1.3)
        {
            petitTemps = 0;
            bollPetitTemps = false;
            besoindetoi = false;
        }
        // The emission module is a struct handle onto the live system, so writes through this copy
        // still take effect.
        var emission = poupou.emission;
        if (sportMan.forwardVelocity == 10 && sportMan.landed == true)
        { 

            if(sportMan.IsSliding() == true)
            {
                besoindetoi = true;
            }
            if (bollPetitTemps == true)
            {
                poupou.maxParticles = 200;
                emission.rateOverTime = 100;
     
            }
            else 
            {
                poupou.maxParticles = 10;
                emission.rateOverTime = 25;
            }
        }
        else
        {
            poupou.maxParticles = 0;
            emission.rateOverTime = 0;
        }

    }
}
