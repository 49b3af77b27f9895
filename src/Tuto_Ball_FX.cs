/*
 * Drives the ball's visual effects. Each frame it shows the force shield while the ball's
 * chargeBall is nonzero and shows the trail while no one holds the ball. ActivateCharging tints
 * and plays the charging particles by team, then starts the shield coroutine.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tuto_Ball_FX : MonoBehaviour
{
    public ParticleSystem chargingParticles;

    public GameObject forceShield;

    public Gradient blueTeamGradient;
    public Gradient redTeamGradient;

    public GameObject trailSystem;

    /// <summary>
    /// Turns the shield on after one second. Update still sets it from chargeBall every frame, so
    /// this setting can be overridden on the very next frame.
    /// </summary>
    IEnumerator ForceShieldActivation()
    {
        yield return new WaitForSeconds(1f);
        forceShield.SetActive(true);
        yield return 0;
    }

    void Update()
    {
        if (GetComponent<Bounce>() != null)
        {
            if (GetComponent<Bounce>().chargeBall == 0)
                forceShield.SetActive(false);

            else
                forceShield.SetActive(true);

            if (GetComponent<Bounce>().playerCatcher == null)
            {
                trailSystem.SetActive(true);
            }

            else
            {
                trailSystem.SetActive(false);
            }
        }
    }

    public void ActivateCharging(int _teamID)
    {
        ParticleSystem.TrailModule trail = chargingParticles.trails;

        // Team 0 uses the red gradient and team 1 the blue one. Any other ID keeps the current
        // trail colour.
        switch (_teamID)
        {
            case 0:
                trail.colorOverLifetime = redTeamGradient;
                break;
            case 1:
                trail.colorOverLifetime = blueTeamGradient;
                break;
        }

        chargingParticles.Play();
        StartCoroutine(ForceShieldActivation());
    }
}
