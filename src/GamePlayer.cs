using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// One per playing client, on the NetworkGamePlayer prefab: the owner's name, team, character,
/// sport, match statistics and ping, kept in step with the owner's custom properties.
/// </summary>
public class GamePlayer : MonoBehaviourPunCallbacks
{
    public Player player;
    public SportsMan sportsMan;
    public Team team;
    public PlayerManager.TypeSports typeSports;
    public string playerName;
    public int charId;
    public int goalScored;
    public int nbTackleHit;
    public int nbBaseCharged;
    public int lagValue;

    /// <summary>Seconds between two ping publications of the local game player.</summary>
    public float lagPublishDelay = 2f;
    private float lagTimer;

    void Start()
    {
        player = photonView.Owner;
        playerName = player.NickName;
        ReadProperties(player.CustomProperties);
        NetworkGameManager.sInstance.AddGamePlayer(this);

        if (player.IsLocal)
        {
            NetworkGameManager.sInstance.localGamePlayer = this;
        }
    }

    void OnDestroy()
    {
        if (NetworkGameManager.sInstance != null)
        {
            NetworkGameManager.sInstance.playerList.Remove(this);
        }
    }

    void Update()
    {
        if (!player.IsLocal)
        {
            return;
        }

        lagTimer -= Time.deltaTime;
        if (lagTimer <= 0)
        {
            lagTimer = lagPublishDelay;
            player.SetCustomProperties(new Hashtable { { HyperBawlGame.PLAYER_LAG, PhotonNetwork.GetPing() } });
        }
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (targetPlayer == player)
        {
            ReadProperties(changedProps);
        }
    }

    /// <summary>
    /// Takes each known key that the table holds; a missing character counts as 0.
    /// </summary>
    void ReadProperties(Hashtable props)
    {
        if (props.TryGetValue(HyperBawlGame.PLAYER_TEAM, out object idTeam) && (int)idTeam >= 0 && (int)idTeam < NetworkGameManager.sInstance.teams.Length)
        {
            team = NetworkGameManager.sInstance.teams[(int)idTeam];
        }
        charId = player.CustomProperties.TryGetValue(HyperBawlGame.PLAYER_CHARACTER, out object character) ? (int)character : 0;
        if (props.TryGetValue(HyperBawlGame.PLAYER_SPORT_SELECTION, out object sport))
        {
            typeSports = (PlayerManager.TypeSports)sport;
        }
        if (props.TryGetValue(HyperBawlGame.PLAYER_LAG, out object lag))
        {
            lagValue = (int)lag;
        }
    }

    /// <summary>
    /// Runs on the master: a sport that a teammate holds is refused.
    /// </summary>
    [PunRPC]
    public void CmdAskSport(int sport)
    {
        if (NetworkGameManager.sInstance.IsSportValid(this, (PlayerManager.TypeSports)sport))
        {
            SetSportProperties((PlayerManager.TypeSports)sport);
        }
    }

    public void SetSportProperties(PlayerManager.TypeSports sport)
    {
        typeSports = sport;
        player.SetCustomProperties(new Hashtable { { HyperBawlGame.PLAYER_SPORT_SELECTION, sport } });
    }
}
