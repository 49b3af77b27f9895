/*
 * Detects the ball entering this goal on the master and broadcasts the score by RPC. Every client
 * then plays fireworks, calls the manager's score update and ignores the goal for about a second.
 * The goal's contour is also tinted to match the team holding the ball, once the manager has a
 * ball to subscribe to.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class NetworkGoal : MonoBehaviourPun
{
    public GameObject goalContour;
    public Color emissiveBlueTeam;
    public Color emissiveRedTeam;
    public Color emissiveWhite;

    /// <summary>
    /// After a score, isActive is false until Update has summed more than one second of deltaTime;
    /// only the master's trigger checks it.
    /// </summary>
    float timer = 0;
    bool isActive = true;

    public GameObject[] fireworks;

    NetworkBall ball;


    void Start()
    {
        foreach (GameObject firew in fireworks)
            firew.SetActive(false);
    }
    void Update()
    {
        if (!isActive)
        {
            timer += Time.deltaTime;
            if (timer > 1.0f)
            {
                timer = 0.0f;
                isActive = true;
            }
        }


        // Unity treats a destroyed ball as null, so a newly spawned ball is subscribed again here.
        if (ball == null)
        {
            if (NetworkGameManager.sInstance.ball != null)
            {
                ball = NetworkGameManager.sInstance.ball.GetComponent<NetworkBall>();
                ball.HandleOnTeamChanged.AddListener(OnTeamCatcherChanged);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        if (!isActive)
            return;

        if (other.GetComponent<NetworkBall>() == null)
            return;

        NetworkBall ball = other.GetComponent<NetworkBall>();
        // Points equal the active bases of the shooter's team; scoring needs a nonzero value and a
        // ball idTeam other than -1, and the points go to ball.idTeam.
        int value = NetworkGameManager.sInstance.GetNbBaseActive(ball.lastShooter.gamePlayer.team);

        if (ball && value != 0.0f && ball.idTeam != -1)
        {
            photonView.RPC("RpcAddScore", RpcTarget.All, value, ball.idTeam);
        }
    }

    [PunRPC]
    public void RpcAddScore(int _value, int idTeam)
    {
        // Team ids outside the manager's teams array are ignored.
        if (idTeam < 0 || idTeam >= NetworkGameManager.sInstance.teams.Length)
            return;

        StartCoroutine(FireworkCooldown(5.0f));

        NetworkGameManager.sInstance.OnScoreGoal(_value, idTeam);

        isActive = false;
        timer = 0.0f;
    }

    void OnTeamCatcherChanged(Team team)
    {
        // Team 0 uses the red emission, team 1 the blue, and no team the white.
        if (team != null)
        {
            if (team.idTeam == 0)
                goalContour.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", emissiveRedTeam);
            else if(team.idTeam == 1)
                goalContour.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", emissiveBlueTeam);
        }
        else
        {
            goalContour.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", emissiveWhite);
        }
    }


    /// <summary>
    /// Turns every firework on for the given number of seconds, then off again.
    /// </summary>
    private IEnumerator FireworkCooldown(float time)
    {
        foreach (GameObject firew in fireworks)
            firew.SetActive(true);
        yield return new WaitForSeconds(time);
        foreach (GameObject firew in fireworks)
            firew.SetActive(false);
    }
}
