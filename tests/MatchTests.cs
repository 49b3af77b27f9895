/*
 * Drives whole network matches through the same scripted lobby steps a user takes, then checks the
 * game's phases, panels, sounds and player records as time passes. MatchHostTest supplies
 * StartMatch and small lookups, all of which read the shared NetworkGameManager singleton, and
 * most tests here begin with StartMatch. Alice is the local player and creates the room; the other
 * players are simulated by script commands that join them and set their Photon custom properties.
 * Waits add up across a test, so shortening or reordering one shifts every later assertion into a
 * different phase.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A match started from the lobby, as a user starts one.</summary>
public abstract class MatchHostTest : HostTest
{
    /// <summary>
    /// Yields false for a missing object instead of throwing, and treats an object that is active
    /// itself but sits under an inactive parent as hidden.
    /// </summary>
    protected static bool Active(string name) => Find(name) != null && Find(name).activeInHierarchy;
    /// <summary>
    /// Throws when the object or its Text component is absent, so a renamed UI object fails here
    /// rather than at a later comparison.
    /// </summary>
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Read afresh on each access rather than cached, so a helper always sees the instance current
    /// at the moment of the call.
    /// </summary>
    protected static NetworkGameManager Manager => NetworkGameManager.sInstance;
    /// <summary>
    /// First throws when no entry has that playerName, so a player who has not spawned yet or has
    /// already left fails loudly.
    /// </summary>
    protected static GamePlayer GamePlayerOf(string nick) => Manager.playerList.First(p => p.playerName == nick);

    /// <summary>From the lobby to the map: Alice makes the room on team localTeam, the others join their teams, all load the map.</summary>
    protected void StartMatch(int localTeam, params (string nick, int team)[] others)
    {
        // Alice logs in, creates the room named Match and clicks SpotTeam{localTeam}_1, so
        // localTeam must name a spot that exists in the room panel; the spectator tests pass 2.
        Run("load NetworkLobbyPhoton", "frames 2", "type PlayerNameInput Alice", "click LoginButton", "frames 3",
            "click CreateRoomButton", "type RoomNameInput Match", "click CreateButton", "frames 3", $"click SpotTeam{localTeam}_1");
        // An empty others list, as in StartMatch(0), starts a match with Alice alone; each
        // simulated player gets a team and a ready flag only after joining.
        foreach (var (nick, team) in others) Run($"join {nick}", $"prop {nick} PlayerIdTeam {team}", $"prop {nick} IsPlayerReady true");
        // Alice starts only after readying herself, and the wait lets the Arena scene load before
        // the check that follows.
        Run("frames 2", "click ReadyToggle", "frames 2", "click StartGameButton", "wait 9");
        Assert.Equal("Arena", SceneManager.GetActiveScene().name);
        // The simulated clients report PlayerLoadedLevel only once Alice is already in Arena, one
        // at a time with frames in between.
        foreach (var (nick, _) in others) Run($"prop {nick} PlayerLoadedLevel true", "frames 2");
        Run("frames 2");
    }

}

public class MatchTests : MatchHostTest
{
    [Fact]
    public void PhasesRunFromSelectionToTheRoom()
    {
        // Right after StartMatch the match must still be in Selection, with the selection panel
        // shown and the waiting panel hidden.
        StartMatch(0, ("Bob", 1));
        Assert.Equal(HyperBawlGame.GameState.Selection, Manager.gameState);
        Assert.True(Active("SelectionPanel"));
        Assert.False(Active("WaitingPanel"));
        // Sorted by name because only membership is tested, not list order; each name comes from
        // the owner of the player's photon view.
        Assert.Equal(new[] { "Alice", "Bob" }, Manager.playerList.Select(p => p.photonView.Owner.NickName).OrderBy(n => n));
        Assert.Equal(1, GamePlayerOf("Bob").team.idTeam);

        // Bob picks a character but no sport, yet 15 seconds later, in CountDown, every player,
        // Bob included, must hold some sport other than NotSelected.
        Run("prop Bob PlayerCharacterID 1", "wait 15");
        Assert.Equal(HyperBawlGame.GameState.CountDown, Manager.gameState);
        Assert.True(Active("InGamePanel"));
        Assert.False(Active("Blur"));
        Assert.All(Manager.playerList, p => Assert.NotEqual(PlayerManager.TypeSports.NotSelected, p.typeSports));
        // Bob's character is the NetworkPlayerCam(F) clone standing at (-6, 0, 30), and only
        // Alice's character belongs to the local client.
        SportsMan bob = GamePlayerOf("Bob").sportsMan;
        Assert.Equal("NetworkPlayerCam(F)(Clone)", bob.name);
        Assert.Equal(new Vector3(-6, 0, 30), bob.transform.position);
        Assert.False(bob.photonView.IsMine);
        Assert.True(GamePlayerOf("Alice").sportsMan.photonView.IsMine);
        // No ball exists during CountDown; it is created once Playing begins five seconds later.
        Assert.Null(Manager.ball);

        Run("wait 5");
        Assert.Equal(HyperBawlGame.GameState.Playing, Manager.gameState);
        Assert.NotNull(Manager.ball);
        // At 20 seconds after StartMatch (15 + 5) the match clock reads 00:59.
        Assert.Equal("00:59", TextOf("MatchTimer"));

        // Manager.ball == null uses Unity's overloaded equality, which also holds for a destroyed
        // object, whereas Assert.Null would see a destroyed object as non-null.
        Run("wait 60");
        Assert.Equal(HyperBawlGame.GameState.EndMatch, Manager.gameState);
        Assert.True(Active("EndGamePanel"));
        Assert.True(Manager.ball == null);

        // Ten seconds after the match ends, everyone is back in the lobby's room panel, the room
        // is open and visible again, and Alice's ready flag is false.
        Run("wait 10");
        Assert.Equal("NetworkLobbyPhoton", SceneManager.GetActiveScene().name);
        Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.True(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.True(Active("InsideRoomPanel"));
        Assert.Equal(false, PhotonNetwork.LocalPlayer.CustomProperties[HyperBawlGame.PLAYER_READY]);
        AssertNoException();
    }

    [Fact]
    public void TimerShowsMinutesPulsesAtTheEndAndPlaysTheStateSounds()
    {
        // A solo match opens selection with the skill choice sound playing and a white timer at
        // 00:13.
        StartMatch(0);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, Sound("event:/Match/ChooseSkill").State);
        Assert.Equal("00:13", TextOf("SelectionTimer"));
        Assert.Equal(Color.white, Find("SelectionTimer").GetComponent<Text>().color);

        // After 9.5 seconds the timer reads 00:04, has turned red and is scaled above 1, the
        // end-of-selection pulse.
        Run("wait 9.5");
        Assert.Equal("00:04", TextOf("SelectionTimer"));
        Assert.Equal(Color.red, Find("SelectionTimer").GetComponent<Text>().color);
        Assert.True(Find("SelectionTimer").transform.localScale.x > 1);

        // Five more seconds end the selection: the start sound plays and the countdown shows 4.
        Run("wait 5");
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, Sound("event:/Match/Start").State);
        Assert.Equal("4", TextOf("CountDownText"));
    }

    [Fact]
    public void TheMapsMusicPlaysAtTheMenusMusicVolume()
    {
        // The music slider is set to 0.3 in the menu before the lobby is loaded, and the match
        // music must play at that same value in Arena.
        Run("press Return", "frames 1", "wait 3.1", "click Settings", "click Volume", "slide MusicSlider 0.3");
        StartMatch(0);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, Sound("event:/Music/Match").State);
        Assert.Equal(0.3f, Sound("event:/Music/Match").Volume, 3);
    }

    [Fact]
    public void KeysRespawnTheBallToggleTheHudAndOpenTheOptions()
    {
        // The 20-second wait reaches Playing, when a ball exists.
        StartMatch(0);
        Run("wait 20");
        // The ball is moved away by hand so that H must bring it back to (0, 1, 0).
        Manager.ball.transform.position = new Vector3(10, 0, 10);
        Run("press H");
        Assert.Equal(new Vector3(0, 1, 0), Manager.ball.transform.position);

        Run("press M");
        Assert.False(Active("InGamePanel"));
        Run("press M");
        Assert.True(Active("InGamePanel"));

        // The first Escape opens the options with a free cursor, the second closes them with the
        // cursor locked and hidden, and a third reopens them so BackToLobby can be clicked.
        Run("press Escape");
        Assert.True(Active("OptionsPortatives"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run("press Escape");
        Assert.False(Active("OptionsPortatives"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);

        Run("press Escape");
        Assert.True(Cursor.visible);
        // Leaving from the options returns to the lobby scene and ends the Photon connection
        // entirely.
        Run("click BackToLobby", "frames 3");
        Assert.Equal("NetworkLobbyPhoton", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.IsConnected);
        AssertNoException();
    }

    [Fact]
    public void SelectionAsksTheMasterWhoRefusesATeammatesSport()
    {
        // Carol is Alice's teammate and Bob an opponent; only the local team's cards appear, and
        // the comparison relies on FindObjectsOfType returning Alice before Carol.
        StartMatch(0, ("Carol", 0), ("Bob", 1));
        Assert.Equal(new[] { "Alice", "Carol" }, Object.FindObjectsOfType<PlayerSelectionInfo>().Select(i => i.nameLabel.text));

        // Clicking a sport stores it in Alice's custom properties and fills the sport panel and
        // her card's icon and picture.
        Run("click BasketballButton", "frames 2");
        Assert.Equal(PlayerManager.TypeSports.Basketball, PhotonNetwork.LocalPlayer.CustomProperties[HyperBawlGame.PLAYER_SPORT_SELECTION]);
        Assert.Equal("Basketball", TextOf("SportName"));
        Assert.StartsWith("Basketteur", TextOf("SportDescription"));
        PlayerSelectionInfo aliceCard = Object.FindObjectsOfType<PlayerSelectionInfo>().First(i => i.nameLabel.text == "Alice");
        Assert.Equal("BasketballIcon", aliceCard.imageSport.sprite.name);
        Assert.NotNull(aliceCard.imagePlayer.texture);

        // The master refuses Carol's request for sport 1 and leaves her NotSelected.
        Run("rpc Carol \"GamePlayer Carol\" CmdAskSport 1", "frames 2");
        Assert.Equal(PlayerManager.TypeSports.NotSelected, GamePlayerOf("Carol").typeSports);
        // Once Carol's and Bob's requests are granted, Football is no longer interactable for
        // Alice while Rugby still is.
        Run("rpc Carol \"GamePlayer Carol\" CmdAskSport 2", "rpc Bob \"GamePlayer Bob\" CmdAskSport 3", "frames 2");
        Assert.False(Find("FootballButton").GetComponent<Button>().interactable);
        Assert.True(Find("RugbyButton").GetComponent<Button>().interactable);

        // Clicking the sport she already holds deselects it: Alice is NotSelected again and the
        // sport name is empty.
        Run("click BasketballButton", "frames 2");
        Assert.Equal(PlayerManager.TypeSports.NotSelected, GamePlayerOf("Alice").typeSports);
        Assert.Equal("", TextOf("SportName"));

        // The woman button stores character 1, disables itself while chosen and spawns the
        // RedWoman preview.
        Run("click WomanButton", "frames 2");
        Assert.Equal(1, PhotonNetwork.LocalPlayer.CustomProperties[HyperBawlGame.PLAYER_CHARACTER]);
        Assert.False(Find("WomanButton").GetComponent<Button>().interactable);
        Assert.Contains(PreviewCharacterManager.sInstance.GetComponentsInChildren<Animator>(), a => a.name == "RedWoman(Clone)");

        Run("hover RugbyButton", "frames 1");
        Assert.True(Active("RugbySkillInfo"));
        AssertNoException();
    }

    [Fact]
    public void ASpectatorSeesEveryTeamPlayer()
    {
        // Alice takes a spot on team 2 with Bob on team 0 and Carol on team 1: she gets a
        // spectator and no game player, has no player choice panel, and sees the cards of both
        // players.
        StartMatch(2, ("Bob", 0), ("Carol", 1));
        Assert.False(Active("PlayerChoice"));
        Assert.Equal(new[] { "Bob", "Carol" }, Object.FindObjectsOfType<PlayerSelectionInfo>().Select(i => i.nameLabel.text));
        Assert.NotNull(Manager.localGameSpectator);
        Assert.Null(Manager.localGamePlayer);
    }

    [Theory]
    [InlineData(1, 0, "GreenBackground", new[] { "Bob" })]
    [InlineData(0, 0, "DrawBackground", new[] { "Carol", "Bob" })]
    public void EndCardsShowTheWinnersOrTheBestOfADraw(int blueScore, int redScore, string background, string[] cards)
    {
        // Scores and stats are written straight into the master's data 20 seconds in, while
        // Playing, so they count when the match ends at 80 seconds.
        StartMatch(0, ("Carol", 0), ("Bob", 1));
        Run("wait 20");
        Manager.teams[1].score = blueScore;
        Manager.teams[0].score = redScore;
        GamePlayerOf("Carol").goalScored = 2;
        GamePlayerOf("Bob").nbTackleHit = 1;
        Run("wait 60");
        // With blue ahead 1 to 0 only Bob's card shows; in the 0 to 0 draw both cards show, Carol
        // first and then Bob, in exactly the order given.
        Assert.True(Active(background));
        Assert.Contains(FMODUnity.RuntimeManager.Instances, i => i.Path == "event:/Player/Victory" && i.State == FMOD.Studio.PLAYBACK_STATE.PLAYING);
        var shown = Object.FindObjectsOfType<StatPlayer>().Select(s => s.playerName.text).ToArray();
        Assert.Equal(cards, shown);
        // 2.5 seconds after the end every card has finished its end animation.
        Run("wait 2.5");
        Assert.True(Object.FindObjectsOfType<StatPlayer>().All(s => s.endAnim));
    }

    [Fact]
    public void APlayerLeavingDropsTheBallAndFreesTheirPlace()
    {
        StartMatch(0, ("Bob", 1));
        Run("wait 20");
        SportsMan bob = GamePlayerOf("Bob").sportsMan;
        // Bob's client asks the master to catch the ball with his view ID, which makes him the
        // carrier.
        Run($"rpc Bob \"Ball(Clone)\" CmdCatchBall {bob.photonView.ViewID}", "frames 1");
        Assert.Equal(bob, Manager.ball.GetComponent<NetworkBall>().playerCatcher);

        // When Bob leaves, the ball is unparented and free, his place in team 1 is removed and his
        // character is destroyed; bob == null relies on Unity's equality for destroyed objects.
        Run("leave Bob", "frames 2");
        Assert.Null(Manager.ball.transform.parent);
        Assert.False(Manager.ball.GetComponent<NetworkBall>().catchBall);
        Assert.False(Manager.teams[1].ContainsPlayer(PhotonNetwork.OtherClients.Find("Bob")));
        Assert.True(bob == null);
        Assert.Null(Find("Bob"));
        AssertNoException();
    }

    [Fact]
    public void APlayerLeavingDuringTheSelectionLeavesTheMatchToTheOthers()
    {
        StartMatch(0, ("Carol", 0), ("Bob", 1));
        // Carol leaves during selection, leaving only Alice's card; the rest still reach Playing,
        // and at 25 seconds the clock reads 00:54, five seconds past the 00:59 seen at 20.
        Run("leave Carol", "frames 2");
        Assert.Equal(new[] { "Alice" }, Object.FindObjectsOfType<PlayerSelectionInfo>().Select(i => i.nameLabel.text));
        Run("wait 25");
        Assert.Equal(HyperBawlGame.GameState.Playing, Manager.gameState);
        Assert.NotNull(Manager.ball);
        Assert.Equal("00:54", TextOf("MatchTimer"));
        AssertNoException();
    }

    [Fact]
    public void APlayerLeavingWhilePlayingIsGoneFromTheScoreboardAndTheEndCards()
    {
        StartMatch(0, ("Carol", 0), ("Bob", 1));
        Run("wait 20");
        Manager.teams[0].score = 1;
        // Carol leaves after her team has scored; the scoreboard rows then list only Alice and
        // Bob, and the end cards of the red win list only Alice.
        Run("leave Carol", "frames 2", "hold Info", "frames 2");
        Assert.Equal(new[] { "Alice", "Bob" }, Object.FindObjectsOfType<PlayerInfo>().Select(i => i.labbelName.text).OrderBy(n => n));
        Run("release Info", "wait 60");
        Assert.Equal(new[] { "Alice" }, Object.FindObjectsOfType<StatPlayer>().Select(s => s.playerName.text));
        AssertNoException();
    }

    [Fact]
    public void TeammatesWhoChooseNothingGetDifferentSports()
    {
        // The sports are drawn at random: three matches of two full teams leave a repeat little chance to pass.
        for (int match = 0; match < 3; match++)
        {
            Host.Start();
            // Two teams of three with no sport picked; 15 seconds later each team must hold
            // Basketball, Football and Rugby exactly once, with the expected array listed in the
            // sort order of the enum.
            StartMatch(0, ("Carol", 0), ("Dave", 0), ("Bob", 1), ("Erin", 1), ("Finn", 1));
            Run("wait 15");
            foreach (var team in Manager.playerList.GroupBy(p => p.team.idTeam))
                Assert.Equal(new[] { PlayerManager.TypeSports.Basketball, PlayerManager.TypeSports.Football, PlayerManager.TypeSports.Rugby },
                    team.Select(p => p.typeSports).OrderBy(t => t));
        }
    }

    [Fact]
    public void TheMasterLeavingGoesBackToTheLobby()
    {
        // Alice joins a room named Other made by another player, so she is not master, and loads
        // Arena directly; when that player leaves, she returns to the lobby disconnected.
        Run("load NetworkLobbyPhoton", "frames 2", "type PlayerNameInput Alice", "click LoginButton", "frames 3", "room Other 1 8", "frames 1",
            "click Other", "frames 2", "load Arena", "frames 2");
        Assert.False(PhotonNetwork.IsMasterClient);
        Run("leave \"Other #1\"", "frames 3");
        Assert.Equal("NetworkLobbyPhoton", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.IsConnected);
        AssertNoException();
    }
}
