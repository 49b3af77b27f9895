/*
 * Runs a Photon match. Each client marks its level as loaded in its player properties. Once every
 * player has done so, the master client moves the room's GAME_STATE property through selection,
 * countdown, play and end phases, and each phase is timed by the shared CountdownTimer, whose
 * expiry listener is swapped to the next phase. Every client picks up state changes in
 * OnRoomPropertiesUpdate and raises them again on OnGameStateChanged. The master also spawns a
 * GamePlayer or GameSpectator per player, then sportsman cameras and the ball, and hands ownership
 * of each to its player. Goals, departures and master switches feed into scoring, cleanup and
 * disconnection.
 */
using static HyperBawlGame;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class NetworkGameManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy; NetworkGoal and SpectatorViewManager read
    /// it every frame, so exactly one live manager per scene is assumed.
    /// </summary>
    public static NetworkGameManager sInstance = null;

    public GameObject ballPrefab;

    /// <summary>
    /// Assigned by SpawnBall; while it is non-null, SpawnBall resets this object in place instead
    /// of instantiating another.
    /// </summary>
    public GameObject ball;
    public Transform spawnBallPos;

    /// <summary>
    /// Lengths passed to countdown.StartCountDown for the selection, pre-match countdown, match and
    /// end phases respectively.
    /// </summary>
    [Header("Timer")]

    public float timerSelection;
    public float timerCountDown;
    public float timerMatch;
    public float timerEnd;


    public CountdownTimer countdown;

    public List<GamePlayer> playerList = new List<GamePlayer>();
    public List<GameSpectator> spectatorsList = new List<GameSpectator>();
    public List<NetworkBase> bases = new List<NetworkBase>();
    public static List<SportsMan> sportmanList = new List<SportsMan>();

    /// <summary>
    /// Both entries are created in Awake with idTeam 0 and 1; PLAYER_TEAM values 0 and 1 index this
    /// array directly, while 2 marks a spectator.
    /// </summary>
    public Team[] teams = new Team[2];

    /// <summary>
    /// Indexed by team id; each SpawnTeam returns a position from the player's index within that
    /// team.
    /// </summary>
    public SpawnTeam[] spawns;

    public GamePlayer localGamePlayer;
    public GameSpectator localGameSpectator;


    public HyperBawlGame.GameState gameState;

    public GameStateEvent OnGameStateChanged = new GameStateEvent();
    public SportManEvent OnGoalScored = new SportManEvent();

    private GameObject gamePlayerListGO;
    private GameObject gameSpectatorListGO;

    public GameObject posCamWaitRespawn;
    public GameObject posCamSpawn;
    public Camera MainCam;

    public SoundPlayer soundPlayer;

    public GameObject previewManager;

    void Awake()
    {
        sInstance = this;
        countdown = GetComponent<CountdownTimer>();
        // These empty objects only group the GamePlayer and GameSpectator instances under one
        // parent each in the hierarchy.
        gamePlayerListGO = new GameObject();
        gamePlayerListGO.name = ("GamePlayer List");
        Instantiate(previewManager);
        gameSpectatorListGO = new GameObject();
        gameSpectatorListGO.name = ("GameSpectator List");
        // Teams are built here so that Start and the Photon callbacks can index them right away.
        for (int i =0; i < teams.Length; i++)
        {
            teams[i] = new Team();
            teams[i].idTeam = i;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

        Debug.Log("Waiting for other players...");
        // Setting PLAYER_LOADED_LEVEL raises OnPlayerPropertiesUpdate on the master, and that is
        // what eventually starts the match.
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
        {
            {PLAYER_LOADED_LEVEL, true}
        };
        PhotonNetwork.LocalPlayer.SetCustomProperties(props);

        

        soundPlayer = GetComponent<SoundPlayer>();


        // Team membership is rebuilt locally from each player's PLAYER_TEAM, which must be a boxed
        // int; spectators (2) and other values join no team.
        foreach (var player in PhotonNetwork.PlayerList)
        {
            object playerIdTeam;

            if (player.CustomProperties.TryGetValue(PLAYER_TEAM, out playerIdTeam))
            {
                if((int)playerIdTeam == 0 || (int)playerIdTeam == 1)
                {
                    teams[(int)playerIdTeam].AddPlayer(player);
                }
            }
        }

        if (posCamSpawn != null)
        {
            MainCam.transform.position = posCamSpawn.transform.position;
            MainCam.transform.rotation = posCamSpawn.transform.rotation;
        }

    }
    void OnDestroy()
    {
        sInstance = null;
    }

    #region MonobehaviorPunCallBack
    /// <summary>
    /// Leaving the room disconnects, and disconnecting loads the lobby scene, so both paths end
    /// there.
    /// </summary>
    public override void OnDisconnected(DisconnectCause cause)
    {
        SceneManager.LoadScene("NetworkLobbyPhoton");
    }
    public override void OnLeftRoom()
    {
        PhotonNetwork.Disconnect();
    }
    /// <summary>
    /// Only the master runs phase timers and spawns, so a master switch ends the match by
    /// disconnecting.
    /// </summary>
    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        ReturnToLobby();
    }


    /// <summary>
    /// Runs on every client: the leaver is dropped from its team, and if its sportsman held the
    /// ball, the ball is detached and its last catcher and shooter cleared. A spectator watching
    /// that sportsman falls back to free view. Only the master destroys the networked objects.
    /// </summary>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        foreach (var team in teams)
        {
            if (team.ContainsPlayer(otherPlayer))
            {
                team.RemovePlayer(otherPlayer);
            }
        }

        foreach (var gamePlayer in playerList)
        {
            if (gamePlayer.player == otherPlayer)
            {
                if (gamePlayer.sportsMan != null && gamePlayer.sportsMan.ballChild != null)
                {
                    gamePlayer.sportsMan.ballChild.transform.parent = null;
                    ball.GetComponent<NetworkBall>().lastplayerCatcher = null;
                    ball.GetComponent<NetworkBall>().lastShooter = null;
                }

                if (localGameSpectator != null && localGameSpectator.currentView == gamePlayer.sportsMan)
                {
                    localGameSpectator.SwitchToFreeView();
                }

                if (PhotonNetwork.IsMasterClient)
                {
                    if (gamePlayer.sportsMan != null && gamePlayer.sportsMan.ballChild != null)
                        ball.GetPhotonView().RPC("CmdLoseBall", RpcTarget.All);

                    if(gamePlayer.sportsMan != null)
                        PhotonNetwork.Destroy(gamePlayer.sportsMan.photonView);
                    PhotonNetwork.Destroy(gamePlayer.photonView);
                }
            }
        }
        foreach (var gameSpectator in spectatorsList)
        {
            if (gameSpectator.player == otherPlayer)
            {
                if (PhotonNetwork.IsMasterClient)
                    PhotonNetwork.Destroy(gameSpectator.photonView);
            }
        }

    }
    /// <summary>
    /// Master only; the Connection check limits starting the selection phase and spawning players
    /// to the connection phase.
    /// </summary>
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (changedProps.ContainsKey(PLAYER_LOADED_LEVEL) && CheckAllPlayerLoadedLevel() && gameState == GameState.Connection)
        {
            StartSelection();
            SpawnGamePlayers();
        }
    }


    /// <summary>
    /// The local gameState field changes only here, so SetGameState takes effect on every client,
    /// master included, once Photon delivers the room property update.
    /// </summary>
    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable changedProps)
    {
        if (changedProps.ContainsKey(GAME_STATE))
        {
            object gs;
            if (changedProps.TryGetValue(GAME_STATE, out gs))
            {
                gameState = (GameState)gs;
                OnGameStateChanged.Invoke(gameState);
            }

            return;
        }
    }
    #endregion



    void Update()
    {

        if (!PhotonNetwork.IsMasterClient)
            return;

        // Key H respawns or resets the ball on the master.
        if (Input.GetKeyDown(KeyCode.H))
            SpawnBall();
    }

    /// <summary>
    /// Phases chain through the timer: Selection, then StartCountDown after timerSelection,
    /// StartMatch after timerCountDown, EndOfGame after timerMatch, and ReturnToRoomLobby after
    /// timerEnd; each step clears listeners first so only the next phase fires.
    /// </summary>
    void StartSelection()
    {
        SetGameState(GameState.Selection);

        countdown.OnCountdownTimerHasExpired.RemoveAllListeners();
        countdown.OnCountdownTimerHasExpired.AddListener(StartCountDown);

        countdown.StartCountDown(timerSelection);
    }

    void StartCountDown()
    {
        SetGameState(GameState.CountDown);

        // Sports are resolved before sportsman cameras are created, so every player enters with a
        // sport.
        CheckSportSelection();

        InstatiatePlayerSportman();

        countdown.OnCountdownTimerHasExpired.RemoveAllListeners();
        countdown.OnCountdownTimerHasExpired.AddListener(StartMatch);

        countdown.StartCountDown(timerCountDown);
    }

    void StartMatch()
    {
        SetGameState(GameState.Playing);

        SpawnBall();

        countdown.OnCountdownTimerHasExpired.RemoveAllListeners();
        countdown.OnCountdownTimerHasExpired.AddListener(EndOfGame);

        countdown.StartCountDown(timerMatch);
    }


        void EndOfGame()
    {
        SetGameState(GameState.EndMatch);

        countdown.OnCountdownTimerHasExpired.RemoveAllListeners();
        countdown.OnCountdownTimerHasExpired.AddListener(ReturnToRoomLobby);

        countdown.StartCountDown(timerEnd);

        PhotonNetwork.Destroy(ball);
    }

    public void ReturnToLobby()
    {
        //Leave current match and return to the Lobby
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Returns false on the first player whose flag is missing or false, and true when all are set,
    /// including for an empty list.
    /// </summary>
    bool CheckAllPlayerLoadedLevel()
    {

        var playerList = PhotonNetwork.PlayerList;

        foreach (var player in playerList)
        {
            object playerLoadedLevel;

            if (player.CustomProperties.TryGetValue(PLAYER_LOADED_LEVEL, out playerLoadedLevel))
            {
                if ((bool)playerLoadedLevel)
                {
                    continue;
                }
            }
            return false;
        }
        return true;
    }


    /// <summary>
    /// Called by the master: each player's camera spawns at its team slot. Character 0 gets the M
    /// prefab, any other value the F prefab, and a missing property the plain prefab; ownership
    /// then passes to the player.
    /// </summary>
    void InstatiatePlayerSportman()
    {
        Transform spawn = null;

        foreach (var gamePlayer in playerList)
        {
            spawn = spawns[gamePlayer.team.idTeam].GetSpawn(gamePlayer.team.GetPlayerIndex(gamePlayer.photonView.Owner));
            object playerCharacterID;
            GameObject playerCamGO = null;

            if (gamePlayer.player.CustomProperties.TryGetValue(PLAYER_CHARACTER, out playerCharacterID))
            {
                if ((int)playerCharacterID == 0)
                {
                    playerCamGO = PhotonNetwork.Instantiate("Prefabs/NetworkPlayerCam(M)", spawn.position, spawn.rotation, 0);
                }
                else
                {
                    playerCamGO = PhotonNetwork.Instantiate("Prefabs/NetworkPlayerCam(F)", spawn.position, spawn.rotation, 0);
                }
            }
            else
            {
                Debug.Log("Error no Character");
                playerCamGO = PhotonNetwork.Instantiate("Prefabs/NetworkPlayerCam", spawn.position, spawn.rotation, 0);
            }
            playerCamGO.GetComponent<PhotonView>().TransferOwnership(gamePlayer.photonView.Owner);

        }
    }

    /// <summary>
    /// An existing ball is reset by RPC, bases are reset, and the ball is moved to spawnBallPos and
    /// launched upward at 10 units per second with its spin cleared. Otherwise it is instantiated
    /// from the Resources path Prefabs/ plus the prefab's name.
    /// </summary>
    public void SpawnBall()
    {
        if (ball != null)
        {
            ball.GetComponent<NetworkBall>().photonView.RPC("RpcResetBall", RpcTarget.All);
            ResetBases();
            ball.transform.position = spawnBallPos.position;
            ball.transform.rotation = spawnBallPos.rotation;
            ball.GetComponent<Rigidbody>().velocity = Vector3.up * 10;
            ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
        else
        {
            ball = PhotonNetwork.Instantiate("Prefabs/" + ballPrefab.name, spawnBallPos.position, spawnBallPos.rotation, 0);
            ball.GetComponent<Rigidbody>().velocity = Vector3.up * 10;
        }
    }

    /// <summary>
    /// Reached on every client through NetworkGoal's RPC, so each client adds the points to its own
    /// team score; only the master respawns the ball.
    /// </summary>
    public void OnScoreGoal(int _value, int idTeam)
    {
        teams[idTeam].score += _value;
        OnGoalScored.Invoke(ball.GetComponent<NetworkBall>().lastShooter);

        if (PhotonNetwork.IsMasterClient)
        {
            SpawnBall();
            ResetBases();
        }
        
    }

    /// <summary>
    /// Reopens the room and makes it visible before loading the lobby level.
    /// </summary>
    void ReturnToRoomLobby()
    {
        PhotonNetwork.CurrentRoom.IsOpen = true;
        PhotonNetwork.CurrentRoom.IsVisible = true;
        PhotonNetwork.LoadLevel("NetworkLobbyPhoton");
    }

    public void ResetBases()
    {
        foreach (var _base in bases)
            _base.photonView.RPC("ResetBase", RpcTarget.All);
    }

    /// <summary>
    /// Acts only for the sportsman's owner or the master, and is skipped while respawning or
    /// without a team; the spawn pose is broadcast through CmdDisableSportsman.
    /// </summary>
    public void SpawnPlayer(SportsMan player)
    {
        if (player.photonView.IsMine || PhotonNetwork.IsMasterClient)
        {
            if (player.gamePlayer != null && player.gamePlayer.team != null && !player.isRespawning)
            {
                Transform spawn = spawns[player.gamePlayer.team.idTeam].GetSpawn(player.gamePlayer.team.GetPlayerIndex(player.photonView.Owner));
                player.photonView.RPC("CmdDisableSportsman", RpcTarget.All, spawn.position, spawn.rotation );
            }
            
        }
        

    }


    /// <summary>
    /// PLAYER_TEAM 0 or 1 yields a GamePlayer, 2 yields a GameSpectator, and anything else or no
    /// value is logged as an error; the master creates each object and then transfers ownership.
    /// </summary>
    void SpawnGamePlayers()
    {
        foreach (var player in PhotonNetwork.PlayerList)
        {
            object playerIdTeam;

            if (player.CustomProperties.TryGetValue(PLAYER_TEAM, out playerIdTeam))
            {
                if ((int)playerIdTeam == 0 || (int)playerIdTeam == 1)
                {
                    PhotonNetwork.Instantiate("Prefabs/NetworkGamePlayer", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>().TransferOwnership(player);
                }
                else if ((int)playerIdTeam == 2)
                {
                    PhotonNetwork.Instantiate("Prefabs/NetworkGameSpectator", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>().TransferOwnership(player);
                }
                else
                {
                    Debug.LogError("NoTeam Selected In CustomProperties");
                }
            }
            else
            {
                Debug.LogError("NoTeam In CustomProperties");
            }
        }
    }

    /// <summary>
    /// Duplicates are ignored; new entries are named after the owner's nickname and grouped under
    /// the list object.
    /// </summary>
    public void AddGamePlayer(GamePlayer gamePlayer)
    {
        if(!playerList.Contains(gamePlayer))
        {
            playerList.Add(gamePlayer);
            gamePlayer.name = "GamePlayer " + gamePlayer.photonView.Owner.NickName;
            gamePlayer.transform.parent = gamePlayerListGO.transform;
        }
    }

    public void AddGameSpectator(GameSpectator gameSpectator)
    {
        if (!spectatorsList.Contains(gameSpectator))
        {
            spectatorsList.Add(gameSpectator);
            gameSpectator.name = "GameSpectator " + gameSpectator.photonView.Owner.NickName;
            gameSpectator.transform.parent = gameSpectatorListGO.transform;
        }
    }

    void SetGameState(GameState gameState)
    {
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
            {
                {GAME_STATE, gameState }
            };
        PhotonNetwork.CurrentRoom.SetCustomProperties(props);
    }

    /// <summary>
    /// Per team, the pool holds the sport values from 1 up to NbSports minus 1. The first pass
    /// keeps the first claim on each sport and resets duplicates to NotSelected; the second pass
    /// gives each unassigned player a random sport left in the pool. Example: pool {1,2,3} with
    /// picks 2, 2 and none: the first keeps 2, and the other two draw distinct sports from {1,3}. A
    /// team therefore needs no more players than pool entries.
    /// </summary>
    void CheckSportSelection()
    {
        foreach (var team in teams)
        {
            List<PlayerManager.TypeSports> availableSports = new List<PlayerManager.TypeSports>();
            for (int i = 1; i < (int)PlayerManager.TypeSports.NbSports; i++)
            { availableSports.Add((PlayerManager.TypeSports)i); }
            
            foreach (var gamePlayer in playerList)
            {
                if (gamePlayer.team == team)
                {
                    if (gamePlayer.typeSports != PlayerManager.TypeSports.NotSelected && availableSports.Contains(gamePlayer.typeSports))
                    {
                        availableSports.Remove(gamePlayer.typeSports);
                    }
                    else
                    {
                        gamePlayer.typeSports = PlayerManager.TypeSports.NotSelected;
                    }
                }
            }
            foreach (var gamePlayer in playerList)
            {
                if (gamePlayer.team == team && gamePlayer.typeSports == PlayerManager.TypeSports.NotSelected)
                {
                    PlayerManager.TypeSports sport = availableSports[Random.Range(0, availableSports.Count)];
                    availableSports.Remove(sport);
                    gamePlayer.SetSportProperties(sport);
                }
            }
        }
    }

    /// <summary>
    /// NotSelected is always allowed; any other sport is refused if a different player on the same
    /// team already has it.
    /// </summary>
    public bool IsSportValid(GamePlayer gamePlayer, PlayerManager.TypeSports sport)
    {
        if (sport == PlayerManager.TypeSports.NotSelected)
            return true;

        foreach (var player in playerList)
        {
            if (player != gamePlayer && player.team == gamePlayer.team && player.typeSports == sport)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the bases whose idTeam matches the team; NetworkGoal uses this count as a goal's
    /// point value.
    /// </summary>
    public int GetNbBaseActive(Team team)
    {
        int ret = 0;
        foreach (NetworkBase _base in bases)
        {
            if (_base.idTeam == team.idTeam)
                ret++;
        }
        return ret;
    }

    /// <summary>
    /// Linear search by owner; returns null when no GamePlayer belongs to the player.
    /// </summary>
    public GamePlayer GetGamePlayerFromPhotonPlayer(Player _player)
    {
        foreach (GamePlayer gamePlayer in playerList)
        {
            if (_player == gamePlayer.photonView.Owner)
            {
                return gamePlayer;
            }
        }
        return null;
    }
}
