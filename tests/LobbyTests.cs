/*
 * Drives the Photon lobby scene as a user would and checks panels, texts and Photon state through
 * login, room creation and listing, joining, team spots, readiness, map choice, the start
 * countdown and leaving. The constructor loads the lobby and runs two frames before each test.
 * Login and CreateRoom wrap the usual command sequences, and the frames run after each click give
 * Photon's callbacks time to arrive. The room, join, prop and leave commands act for other
 * players, so room lists and in-room events can be driven from the test itself.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : HostTest
{
    public LobbyTests() { Run("load NetworkLobbyPhoton", "frames 2"); }

    /// <summary>
    /// True only if the object and all of its parents are active.
    /// </summary>
    static bool Active(string name) => Find(name).activeInHierarchy;
    static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Three frames after the click are enough to connect and reach the lobby, as the login test
    /// checks.
    /// </summary>
    void Login(string name = "Alice") => Run($"type PlayerNameInput {name}", "click LoginButton", "frames 3");

    void CreateRoom(string name = "Arena night", string max = "")
    {
        // The name and max values are quoted, so spaces and empty strings reach the input field as
        // one argument.
        Run("click CreateRoomButton", $"type RoomNameInput \"{name}\"", $"type MaxPlayersInput \"{max}\"", "click CreateButton", "frames 3");
    }

    [Fact]
    public void LoginRefusesAnEmptyNameThenConnectsAndJoinsTheLobby()
    {
        string start = Find("PlayerNameInput").GetComponent<InputField>().text;
        // The field starts with a generated name: Joueur followed by a number from 1000 to 9999.
        Assert.Matches("^Joueur[1-9][0-9]{3}$", start);

        Run("type PlayerNameInput \"\"");
        // An empty name prints an error and stays on the login panel without connecting.
        Assert.Contains("Player Name is invalid.", Run("click LoginButton", "frames 2"));
        Assert.False(PhotonNetwork.IsConnected);
        Assert.True(Active("LoginPanel"));

        Run("type PlayerNameInput Alice", "click LoginButton");
        // The login button is disabled as soon as it is clicked, before the connection completes.
        Assert.False(Find("LoginButton").GetComponent<Button>().interactable);
        Run("frames 3");
        Assert.Equal("Alice", PhotonNetwork.LocalPlayer.NickName);
        Assert.True(PhotonNetwork.InLobby);
        Assert.True(Active("SelectionPanel"));
        AssertNoException();
    }

    /// <summary>
    /// An empty max gives 8 players and the non-numeric abc gives 2; the empty room name gets a
    /// generated "Room" name, and the creator appears in the first spot of no team.
    /// </summary>
    [Theory]
    [InlineData("", 8)]
    [InlineData("abc", 2)]
    public void CreateRoomClampsItsMaxPlayers(string max, int expected)
    {
        Login();
        Run("click CreateRoomButton", "type RoomNameInput \"\"", $"type MaxPlayersInput \"{max}\"", "click CreateButton");
        // The connecting panel shows straight after the click, and the room panel three frames
        // later.
        Assert.True(Active("ConnectingRoomPanel"));
        Run("frames 3");
        Assert.True(Active("InsideRoomPanel"));
        Assert.Equal(expected, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Matches("^Room [1-9][0-9]{3}$", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal("Alice", TextOf("SpotNone_1Text"));
    }

    [Fact]
    public void RoomListShowsOthersRoomsAndAnEntryJoinsIt()
    {
        Login();
        // Another client's room with 3 of its 8 players shows in the list after one frame.
        Run("room \"Other room\" 3 8", "frames 1");
        Assert.Equal("3 / 8", TextOf("RoomPlayersText"));

        // A closed room is left out of the list.
        PhotonNetwork.OtherClients.MakeRoom("Closed room", 1, 8).IsOpen = false;
        Run("frames 1");
        Assert.Single(Object.FindObjectsOfType<RoomListEntry>());

        // Joining Other room adds this player to its 3, making 4, without becoming master.
        Run("room Third 2 8", "frames 1", "click \"Other room\"", "frames 2");
        Assert.Equal("Other room", PhotonNetwork.CurrentRoom.Name);
        Assert.False(PhotonNetwork.IsMasterClient);
        Assert.Equal(4, PhotonNetwork.PlayerList.Length);
        Assert.True(Active("InsideRoomPanel"));

        // A room that went while this player was in another is not listed on the way back.
        Run("room Third 0 8", "click LeaveGameButton", "frames 4");
        Assert.Equal(new[] { "Other room" }, Object.FindObjectsOfType<RoomListEntry>().Select(e => e.RoomNameText.text));
    }

    [Fact]
    public void NameInUseGoesBackToSelectionAndJoinRandomJoinsAnOpenRoom()
    {
        Login();
        // Creating a room under a name that is already taken fails back to the selection panel,
        // outside any room; join random then finds Taken, the only open room.
        Run("room Taken 1 8", "frames 1");
        CreateRoom("Taken");
        Assert.True(Active("SelectionPanel"));
        Assert.False(PhotonNetwork.InRoom);

        Run("click JoinRandomRoomButton", "frames 3");
        Assert.Equal("Taken", PhotonNetwork.CurrentRoom.Name);
    }

    [Fact]
    public void JoinRandomWithoutRoomsCreatesOne()
    {
        Login();
        // With no open room, join random makes a room with a generated name and this player as
        // master; four frames leave time for the failed join and the create.
        Run("click JoinRandomRoomButton", "frames 4");
        Assert.Matches("^Room [1-9][0-9]{3}$", PhotonNetwork.CurrentRoom.Name);
        Assert.True(PhotonNetwork.IsMasterClient);
    }

    [Fact]
    public void SpotsTeamsReadyAndStartButton()
    {
        Login();
        CreateRoom();
        Run("click SpotTeam0_1", "frames 2");
        // Clicking a spot sets the PlayerIdTeam custom property.
        Assert.Equal(0, PhotonNetwork.LocalPlayer.CustomProperties["PlayerIdTeam"]);
        Assert.Equal("Alice", TextOf("SpotTeam0_1Text"));
        Assert.Equal("", TextOf("SpotNone_1Text"));

        Run("join Bob", "frames 1");
        Assert.Equal("Bob", TextOf("SpotNone_1Text"));
        // Bob's property change alone moves him into team 0's second spot, and Alice's click on
        // that spot leaves her team at 0.
        Run("prop Bob PlayerIdTeam 0", "frames 1");
        Assert.Equal("Bob", TextOf("SpotTeam0_2Text"));
        Run("click SpotTeam0_2", "frames 2");
        Assert.Equal(0, PhotonNetwork.LocalPlayer.CustomProperties["PlayerIdTeam"]);

        Run("prop Bob IsPlayerReady true", "frames 1");
        // The start button stays hidden until every player is ready: with 1 of 2 ready it is
        // hidden, with 2 of 2 it shows.
        Assert.Equal("1 / 2", TextOf("ReadyPlayerCount"));
        Assert.False(Active("StartGameButton"));
        Run("click ReadyToggle", "frames 1");
        Assert.Equal("2 / 2", TextOf("ReadyPlayerCount"));
        Assert.True(Active("StartGameButton"));

        Run("leave Bob", "frames 1");
        // When Bob leaves, the count drops to 1 / 1 and his spot is emptied.
        Assert.Equal("1 / 1", TextOf("ReadyPlayerCount"));
        Assert.Equal("", TextOf("SpotTeam0_2Text"));
        AssertNoException();
    }

    [Fact]
    public void MapCyclesForTheMasterAndAJoiningPlayerTakesTheRoomsMap()
    {
        Login();
        Run("click CreateRoomButton");
        // The map button cycles from Arena to Stadium before creation and, for the master inside
        // the room, from Stadium back to Arena, which is also written to the room's MapLoad
        // property.
        Assert.Equal("Arena", TextOf("MapButtonCreateText"));
        Run("click MapButtonCreate");
        Assert.Equal("Stadium", TextOf("MapButtonCreateText"));
        Run("type RoomNameInput Mine", "click CreateButton", "frames 3", "click MapButtonRoom", "frames 1");
        Assert.Equal("Arena", TextOf("MapButtonRoomText"));
        Assert.Equal("Arena", PhotonNetwork.CurrentRoom.CustomProperties["MapLoad"]);

        Run("click LeaveGameButton");
        // Leaving resets the team property to -1 at once.
        Assert.Equal(-1, PhotonNetwork.LocalPlayer.CustomProperties["PlayerIdTeam"]);
        Run("frames 4", "room Theirs 1 8", "frames 1");
        Run("click Theirs", "frames 2");
        Assert.Equal("Theirs", PhotonNetwork.CurrentRoom.Name);
        // A joining player sees the room's map, and their click doesn't change it, since only the
        // master cycles it.
        Assert.Equal("Arena", TextOf("MapButtonRoomText"));
        Run("click MapButtonRoom", "frames 1");
        Assert.Equal("Arena", TextOf("MapButtonRoomText"));
    }

    [Fact]
    public void StartCountsDownThenLoadsTheMap()
    {
        Login();
        CreateRoom();
        // The room starts on Arena, so the map click makes it Stadium, which the loading panel's
        // background shows later.
        Run("click MapButtonRoom", "click SpotTeam0_1", "click ReadyToggle", "frames 2", "click StartGameButton", "frames 2");
        // Starting closes the room and hides it from lists, and the countdown reads 4 two frames
        // in.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.True(Active("CountDownPanel"));
        Assert.Equal("4", TextOf("CountDownText"));

        Run("wait 5");
        // The loading panel shows five seconds later, and the scene switches between 7.9 and 8.1
        // seconds after the start.
        Assert.True(Active("LoadingPanel"));
        Assert.Equal("StadiumBackground", Find("LoadingPanel").GetComponent<Image>().sprite.name);
        Run("wait 2.9");
        Assert.Equal("NetworkLobbyPhoton", SceneManager.GetActiveScene().name);
        Run("wait 0.2");
        Assert.Equal("Stadium", SceneManager.GetActiveScene().name);
        AssertNoException();
    }

    [Fact]
    public void BackDisconnectAndBackToMenu()
    {
        Login();
        // Back returns from the create panel to selection, and Disconnect goes back to login;
        // after a second login, Back to menu loads Menu and disconnects.
        Run("click CreateRoomButton", "click BackButton");
        Assert.True(Active("SelectionPanel"));
        Run("click DisconnectButton", "frames 2");
        Assert.False(PhotonNetwork.IsConnected);
        Assert.True(Active("LoginPanel"));
        Login();
        Run("click BackToMenuButton", "frames 2");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void ChatWarnsWithoutAppIdAndAChannelClickShowsIt()
    {
        // Without a chat app id the warning starts in red; setting an id clears it after one
        // frame.
        Assert.StartsWith("<Color=Red>WARNING:</Color>", TextOf("ChatWarning"));
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat";
        Run("frames 1");
        Assert.Equal("", TextOf("ChatWarning"));
        // Clicking a channel makes it ChatGui's selected channel.
        Run("click ChannelArena");
        Assert.Equal("Arena", Object.FindObjectOfType<ChatGui>().selectedChannelName);
    }
}
