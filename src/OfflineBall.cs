/*
 * Drives the ball's effects. Each frame the force shield is hidden once no team has an active
 * base, and the trail shows only while NetworkBall.playerCatcher is null. ActivateCharging colours
 * the charging particle trails by team, plays them and switches the shield on one second later
 * through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineBall : MonoBehaviour
{
    /// <summary>
    /// On the ball
    /// </summary>
    [SerializeField] public ParticleSystem chargingParticles;
    [SerializeField] public GameObject forceShield;
    public Gradient blueTeamGradient;
    public Gradient redTeamGradient;
    public GameObject trailSystem;

    public NetworkBall networkBall;
    // Start is called before the first frame update
    void Start()
    {
        networkBall = GetComponent<NetworkBall>();
    }

    IEnumerator ForceShieldActivation()
    {
        yield return new WaitForSeconds(1);
        forceShield.SetActive(true);
        yield return 0;
    }

    // Update is called once per frame
    void Update()
    {
        bool hasBaseActive = false;
        // hasBaseActive turns true if any team's active-base count is non-zero, so the shield is
        // hidden only when every count is 0.
        foreach (var team in NetworkGameManager.sInstance.teams)
        {
            if (NetworkGameManager.sInstance.GetNbBaseActive(team) != 0)
            {
                hasBaseActive = true;
            }
        }


        if (!hasBaseActive)
        {
            forceShield.SetActive(false);
        }

        if (GetComponent<NetworkBall>().playerCatcher == null)
        {
            trailSystem.SetActive(true);
        }
        else
        {
            trailSystem.SetActive(false);

        }
    }

    public void ActivateCharging(int _teamID)
    {
        ParticleSystem.TrailModule _trailOverLifetime = chargingParticles.trails;
        // Team 0 takes the red gradient and team 1 the blue; any other id keeps the current trail
        // colours.
        switch (_teamID)
        {
            case (0):
                _trailOverLifetime.colorOverLifetime = redTeamGradient;
                break;
            case (1):
                _trailOverLifetime.colorOverLifetime = blueTeamGradient;
                break;
        }

        chargingParticles.Play();
        StartCoroutine(ForceShieldActivation());

    }
}
