/*
 * Holds one team's score, id and an ordered list of Photon players with no duplicates. Adding a
 * player already present, or removing one who is absent, does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

[System.Serializable]
public class Team
{
    [SerializeField]
    private List<Photon.Realtime.Player> players = new List<Photon.Realtime.Player>();

    public int score = 0;
    public int idTeam = 0;

    public void AddPlayer(Photon.Realtime.Player _player)
    {
        if (!players.Contains(_player))
        {
            players.Add(_player);
        }
    }

    public void RemovePlayer(Photon.Realtime.Player _player)
    {
        if (players.Contains(_player))
        {
            players.Remove(_player);
        }
    }

    /// <summary>
    /// Returns -1 for players not on the team; otherwise it returns their position in join order.
    /// </summary>
    public int GetPlayerIndex(Photon.Realtime.Player _player)
    {
        if (!players.Contains(_player))
        {
            return -1;
        }
        return players.IndexOf(_player);
    }

    public bool ContainsPlayer(Photon.Realtime.Player _player)
    {
        return players.Contains(_player);
    }

    public int GetNbPlayer()
    {
        return players.Count;
    }

    /// <summary>
    /// An index outside 0 to GetNbPlayer() − 1 throws ArgumentOutOfRangeException from the list.
    /// </summary>
    public Photon.Realtime.Player GetPlayer(int _index)
    {
        return players[_index];
    }
}
