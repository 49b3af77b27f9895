/*
 * Tracks a capture point that a team claims by carrying its own ball into it. Only the master
 * detects the entry; it claims the base for that team on every client, refills the ball's hold
 * timer and reports the capture on the carrier. Each base registers with the game manager at start
 * and subscribes to the ball's team changes once the ball exists.
 */
using System.Linq;
using UnityEngine;
using Photon.Pun;
using UnityEngine.Events;

public class NetworkBase : MonoBehaviourPun
{
    public bool isActive = true;
    public int idTeam = -1;

    public TeamEvent HandleOnBaseActivated = new TeamEvent();

    private NetworkBall ball = null;

    // Particle
    public ParticleSystem lightBase = null;
    public Color startColor;
    
    private void Start()
    {
        NetworkGameManager.sInstance.bases.Add(this);
    }

    private void Update()
    {
        // Polls every frame until the manager has a ball, then subscribes once.
        if(ball == null)
        {
            if(NetworkGameManager.sInstance.ball != null)
            {
                ball = NetworkGameManager.sInstance.ball.GetComponent<NetworkBall>();
                ball.HandleOnTeamChanged.AddListener(OnTeamCatcherChanged);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the master manage (win or lose point)
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (!isActive)
        {
            return;
        }

        SportsMan _player = other.GetComponent<SportsMan>();
        if (_player && _player.ballChild != null)
        {
            NetworkBall _ball = _player.ballChild.GetComponent<NetworkBall>();
            if (_ball && _ball.idTeam != -1)
            {
                idTeam = _ball.idTeam;

                photonView.RPC("ActivateBase", RpcTarget.All, _ball.idTeam);
                _ball.photonView.RPC("ResetTimerPlayerOnBall", RpcTarget.All);

                _player.photonView.RPC("CmdNbBaseUpdate", RpcTarget.All);

                // Cleared at once on the master, so repeated trigger events cannot score again
                // before ActivateBase arrives.
                isActive = false;
            }
        }
    }

    [PunRPC]
    void ActivateBase(int _idTeam)
    {
        // An out-of-range team id gives null and is ignored.
        Team _team = NetworkGameManager.sInstance.teams.ElementAtOrDefault(_idTeam);
        if (_team == null)
        {
            return;
        }
        idTeam = _team.idTeam;

        HandleOnBaseActivated.Invoke(_team);
        ActiveEffect(false);
        // Sound
        NetworkGameManager.sInstance.soundPlayer.StartBalise();
    }

    [PunRPC]
    public void ResetBase()
    {
        HandleOnBaseActivated.Invoke(null);

        ActiveEffect(true);
        idTeam = -1;
        lightBase.startColor = startColor;
    }
    public void ActiveEffect(bool _value)
    {
        isActive = _value;
        // Sets the same flag on the OfflineBase component next to this one.
        GetComponent<OfflineBase>().Activated = _value;
    }

    /// <summary>
    /// Example: a base held by team 1 stays inactive while team 1 holds the ball. It becomes active
    /// when team 2 takes the ball or the ball loses its team.
    /// </summary>
    private void OnTeamCatcherChanged(Team team)
    {
        if(team != null)
        {
            ActiveEffect(idTeam == team.idTeam ? false : true);
        }
        else
        {
            ActiveEffect(true);
        }
    }
}
