/*
 * Keeps the seating chart of the room: child LobbySpot objects grouped by idTeam, and a map from
 * each player's ActorNumber to the spot that shows that player. LobbyMainPanelCustom calls
 * AddPlayer, RemovePlayer, SetPlayerInTeam and ClearSpots as Photon events arrive. Spot clicks and
 * the ready toggle only publish custom properties, which come back through those callbacks. Ready
 * players are counted straight from Photon properties, not from the seats.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class LobbySpotManager : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake in hierarchy order, which is also the order in which free spots are
    /// searched.
    /// </summary>
    private LobbySpot[] lobbySpots;
    /// <summary>
    /// ActorNumber to occupied spot; a player who found no free spot in its team has no entry and
    /// is not shown.
    /// </summary>
    private Dictionary<int, LobbySpot> playerListSpot;
    public LobbySpot localPlayerSpot;

    public Text ReadyPlayerCount;

    private bool isReady;
    private bool isInit;

    private void Awake()
    {
        lobbySpots = GetComponentsInChildren<LobbySpot>();
        playerListSpot = new Dictionary<int, LobbySpot>();
    }

    private void OnDisable()
    {
        // Seats are emptied whenever the manager is disabled, so re-enabling it starts from empty.
        ClearSpots();
    }

    //Add or change player position 
    public void SetPlayerInTeam(Player _player, int idTeam)
    {
        LobbySpot spotPlayer;

        // A seated player who moves to another team gives up its old spot first, and if the new
        // team is full it ends up unseated. A player who stays in the same team keeps its spot.
        if (playerListSpot.ContainsKey(_player.ActorNumber))
        {
            spotPlayer = playerListSpot[_player.ActorNumber];
            if (spotPlayer.idTeam != idTeam)
            {
                spotPlayer.SetPlayer(null);
                LobbySpot newSpot = GetLobbySpotEmptyByTeam(idTeam);
                if (newSpot == null)
                {
                    playerListSpot.Remove(_player.ActorNumber);
                    return;
                    // ICI PLUS DE SPOT
                }
                Debug.Log(idTeam);
                newSpot.SetPlayer(_player);
                playerListSpot[_player.ActorNumber] = newSpot;
            }
        }
        else
        {
            // A new player takes the first free spot of its team, or stays unseated when that team
            // is full.
            spotPlayer = GetLobbySpotEmptyByTeam(idTeam);
            if (spotPlayer != null)
            {
                spotPlayer.SetPlayer(_player);
                playerListSpot.Add(_player.ActorNumber, spotPlayer);
            }
                //New player
        }

        // localPlayerSpot tracks the local player's seat and becomes null when that player is
        // unseated.
        if (_player.IsLocal)
        {
            if (!playerListSpot.TryGetValue(_player.ActorNumber, out localPlayerSpot))
            {
                localPlayerSpot = null;
            }
        }
    }

    /// <summary>
    /// Returns the first free spot with that idTeam in hierarchy order, or null when there is none.
    /// </summary>
    private LobbySpot GetLobbySpotEmptyByTeam(int idTeam)
    {
        foreach (LobbySpot spot in lobbySpots)
        {
            if(spot.idTeam == idTeam)
            {
                if(spot.IsEmpty())
                {
                    return spot;
                }
            }
        }

        return null;
    }

    public void AddPlayer(Player _player)
    {
        // Players who already have a seat are skipped. A player without PlayerIdTeam goes to team
        // -1, the default idTeam of LobbySpot.
        if (!playerListSpot.ContainsKey(_player.ActorNumber))
        {
            if (_player.CustomProperties.TryGetValue("PlayerIdTeam", out object idTeam))
            {
                SetPlayerInTeam(_player, (int)idTeam);
            }
            else
            {
                SetPlayerInTeam(_player, -1);
            }
        }
    }
    //Remove a player from its position
    public void RemovePlayer(Player _player)
    {
        if (playerListSpot.ContainsKey(_player.ActorNumber))
        {
            playerListSpot[_player.ActorNumber].SetPlayer(null);
            playerListSpot.Remove(_player.ActorNumber);
        }
    }

    /// <summary>
    /// Only publishes the team; the seat moves when OnPlayerPropertiesUpdate calls SetPlayerInTeam
    /// on each client.
    /// </summary>
    public void SetPlayerTeamHacktable(Player _player, int teamId)
    {
        Hashtable props = new Hashtable { { "PlayerIdTeam", teamId } };
        _player.SetCustomProperties(props);
    }

    /// <summary>
    /// True when the team has at least one free spot, so a full team or a team id no spot uses is
    /// refused.
    /// </summary>
    public bool IsTeamValid(int teamId)
    {
        foreach(LobbySpot spot in lobbySpots)
        {
            if(teamId == spot.idTeam)
            {
                if(spot.IsEmpty())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Flips the locally stored flag on every call and publishes it as IsPlayerReady.
    /// </summary>
    public void OnReadyClicked(bool _value)
    {
        isReady = !isReady;
        SetPlayerReadyHashtable(PhotonNetwork.LocalPlayer, isReady);
    }

    public void SetPlayerReadyHashtable(Player _player, bool _isReady)
    {
        Hashtable props = new Hashtable { { "IsPlayerReady", _isReady } };
        _player.SetCustomProperties(props);
    }

    /// <summary>
    /// Empties the dictionary and every spot, including spots whose players were never tracked, and
    /// forgets the local player's seat.
    /// </summary>
    public void ClearSpots()
    {
        playerListSpot.Clear();
        foreach (LobbySpot spot in lobbySpots)
        {
            spot.SetPlayer(null);
        }
        localPlayerSpot = null;
    }

    /// <summary>
    /// Counts the players whose IsPlayerReady is true against all players, e.g. two of four ready
    /// shows "2 / 4"; a missing key counts as not ready.
    /// </summary>
    public void UpdateCountPlayerReady()
    {
        int readyPlayers = 0;
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if(player.CustomProperties.TryGetValue("IsPlayerReady", out object isReady))
            {
                readyPlayers += ((bool)isReady) ? 1 : 0;
            }
        }
        ReadyPlayerCount.text = readyPlayers + " / " + PhotonNetwork.PlayerList.Length;
    }
}
