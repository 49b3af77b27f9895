/*
 * Shared game types: UnityEvent subclasses for state, team, sportsman and bool payloads, plus
 * HyperBawlGame's property key names, game state list, team ids and team colours.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameStateEvent : UnityEvent<HyperBawlGame.GameState>
{

}

public class TeamEvent : UnityEvent<Team>
{

}

public class SportManEvent : UnityEvent<SportsMan>
{

}

public class BoolEvent : UnityEvent<bool>
{

}

public class HyperBawlGame
{
    public const string PLAYER_READY = "IsPlayerReady";
    public const string PLAYER_LAG = "PlayerLagValue";
    public const string PLAYER_TEAM = "PlayerIdTeam";
    public const string PLAYER_CHARACTER = "PlayerCharacterID";
    public const string PLAYER_LOADED_LEVEL = "PlayerLoadedLevel";
    /// <summary>
    /// Same key that SportChoice reads from each player's custom properties.
    /// </summary>
    public const string PLAYER_SPORT_SELECTION = "PlayerSportSelection";

    public const string MAP_LOAD = "MapLoad";
    public const string START_MATCH = "StartMatch";


    public const string GAME_STATE = "GameState";
    public enum GameState
    {
        Connection,
        Selection,
        CountDown,
        Playing,
        EndMatch
    }


    public enum Team
    {
        None = -1,
        Red,
        Blue,
     
    }


    /// <summary>
    /// Maps a team id to a colour: -1 white, 0 red, 1 blue, anything else black, matching the
    /// values of the Team enum.
    /// </summary>
    public static Color GetColor(int colorChoice)
    {
        switch (colorChoice)
        {
            case -1: return Color.white;
            case 0: return Color.red;
            case 1: return Color.blue;
           
        }
        return Color.black;
    }
}
