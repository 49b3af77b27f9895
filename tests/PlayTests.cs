/*
 * Plays matches past selection and tests play from the local player's side: carrying and shooting
 * the ball, bases, tackles, falls, movement, team visuals, skills, the scoreboard and spectating.
 * Play starts through StartMatch, picks Alice's sport with its button and asks sport 3 for Bob by
 * RPC, then waits for Playing. Tests then set characters down with Place, hand the ball over with
 * GiveBall and drive Alice with script axes and key presses, reading results from characters, the
 * ball's NetworkBall and the UI. RunUntil steps one frame at a time, so a test can wait for a
 * condition rather than a fixed time.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Alice (team 0) against Bob (team 1, rugby), and Carol on Alice's team when asked for, while Playing.</summary>
public class PlayTests : MatchHostTest
{
    /// <summary>
    /// Looked up again on every call through GamePlayerOf, so it throws once the player has left.
    /// </summary>
    static SportsMan Man(string nick) => GamePlayerOf(nick).sportsMan;
    /// <summary>
    /// Throws while no ball exists, which is the case before Playing.
    /// </summary>
    static NetworkBall Ball => Manager.ball.GetComponent<NetworkBall>();

    void Play(string sport = "Basketball", bool withCarol = false)
    {
        // With Carol, Alice's team has two players; Bob is alone on team 1 in both cases.
        if (withCarol) StartMatch(0, ("Carol", 0), ("Bob", 1)); else StartMatch(0, ("Bob", 1));
        // The 20-second wait covers the selection and the countdown, as in the match phase test.
        Run($"click {sport}Button", "rpc Bob \"GamePlayer Bob\" CmdAskSport 3", "wait 20");
        Assert.Equal(HyperBawlGame.GameState.Playing, Manager.gameState);
    }

    /// <summary>
    /// Sets the character on the ground plane at y 0, turned yaw degrees about the vertical axis;
    /// yaw 180 makes Bob face -z, toward Alice coming from smaller z.
    /// </summary>
    static void Place(string nick, float x, float z, float yaw = 0) =>
        Man(nick).SetPositionRotation(new Vector3(x, 0, z), Quaternion.Euler(0, yaw, 0));

    /// <summary>The owner's client asks the master for the ball, as running into it does.</summary>
    void GiveBall(string nick) => Run($"rpc {nick} \"Ball(Clone)\" CmdCatchBall {Man(nick).photonView.ViewID}", "frames 1");

    /// <summary>
    /// Counts an instance in any state but STOPPED, so a sound that is still starting or stopping
    /// also counts.
    /// </summary>
    static bool Started(string path) => FMODUnity.RuntimeManager.Instances.Any(i => i.Path == path && i.State != FMOD.Studio.PLAYBACK_STATE.STOPPED);

    void RunUntil(System.Func<bool> done, float seconds)
    {
        // Checks done before each single frame, stopping early once it holds, for at most
        // seconds*60 frames (120 for 2 seconds); the final assertion fails if it never held.
        for (int i = 0; i < seconds * 60 && !done(); i++) Run("frames 1");
        Assert.True(done());
    }

    /// <summary>
    /// LT is held for three frames before RT is tapped for two, and both are then released; in the
    /// catch test LT alone already boosts and draws the aim line.
    /// </summary>
    void Shoot() => Run("axis LT_Button 1", "frames 3", "axis RT_Button 1", "frames 2", "axis RT_Button 0", "axis LT_Button 0");

    [Fact]
    public void CatchChargeTwoBasesAndScoreTwo()
    {
        Play();
        // Running forward and slightly right for 4.3 seconds, Alice catches the ball, which is
        // parented to her and turns the goal contour red.
        Run("axis K_MainHorizontal 0.2", "axis K_MainVertical 1", "wait 4.3");
        Assert.Equal(Man("Alice"), Ball.playerCatcher);
        Assert.Equal(Man("Alice").transform, Ball.transform.parent);
        Assert.Equal(Color.red, Find("GoalContour").GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));

        // Running straight for 2.4 more seconds charges BaseA and BaseB to team 0, with red
        // beacons and displays, and counts both for Alice.
        Run("axis K_MainHorizontal 0", "wait 2.4");
        foreach (string name in new[] { "BaseA", "BaseB" })
        {
            Assert.Equal(0, Find(name).GetComponent<NetworkBase>().idTeam);
            Assert.Equal(Color.red, Find(name + "Beacon").GetComponent<ParticleSystem>().startColor);
            Assert.Equal(Color.red, Find(name + "Display").GetComponent<Image>().color);
        }
        Assert.Equal(2, GamePlayerOf("Alice").nbBaseCharged);
        Assert.True(Started("event:/Player/Beacon"));

        Run("axis LT_Button 1", "frames 3");
        Assert.True(Man("Alice").boosted);
        Assert.True(Ball.line.enabled);
        Assert.True(Ball.line.positionCount > 1);
        // With two bases charged, the shot scores 2 for red; the goal resets BaseA to -1 and
        // white, and clears lastShooter.
        Run("axis RT_Button 1", "frames 2", "axis RT_Button 0", "axis LT_Button 0", "axis K_MainVertical 0", "wait 0.8");
        Assert.Equal(2, Manager.teams[0].score);
        Assert.Equal("2", TextOf("ScoreRed"));
        Assert.Equal("Alice a marqué !", TextOf("GoalText"));
        Assert.Equal(1, GamePlayerOf("Alice").goalScored);
        Assert.True(Active("FireworkLeft"));
        Assert.Equal(-1, Find("BaseA").GetComponent<NetworkBase>().idTeam);
        Assert.Equal(Color.white, Find("BaseADisplay").GetComponent<Image>().color);
        Assert.Null(Ball.lastShooter);
        AssertNoException();
    }

    [Fact]
    public void ABaseHeldByTheCarriersTeamStaysOffAndTheGoalSongKeepsItsVolume()
    {
        // Alice charges BaseA to team 0 while carrying, then drops the ball; once Bob picks it up
        // BaseA activates, and once Alice carries it again BaseA, held by her own team, stays off.
        Play();
        Place("Alice", 0, 5);
        GiveBall("Alice");
        NetworkBase baseA = Find("BaseA").GetComponent<NetworkBase>();
        Run("axis K_MainVertical 1");
        RunUntil(() => baseA.idTeam == 0, 2);
        Run("axis K_MainVertical 0", "rpc Alice \"Ball(Clone)\" CmdLoseBall", "frames 1");
        GiveBall("Bob");
        Assert.True(Find("BaseA").GetComponent<OfflineBase>().Activated);
        Run("rpc Bob \"Ball(Clone)\" CmdLoseBall", "frames 1");
        GiveBall("Alice");
        Assert.False(baseA.isActive);
        Assert.False(Find("BaseA").GetComponent<OfflineBase>().Activated);

        // Effects are set to 0.5 from the in-game options and T is pressed; after two goal RPCs
        // the goal display's AudioSource must still play at 0.5.
        Run("press Escape", "click Volume", "slide EffectsSlider 0.5", "press Escape", "press T");
        Run("rpc Bob Goal RpcAddScore 1 0", "frames 1", "rpc Bob Goal RpcAddScore 1 0", "frames 1");
        Assert.Equal(0.5f, Find("GoalDisplay").GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void AGoalWithoutBasesScoresNothing()
    {
        Play();
        // From (4.5, 24) the shot carries the ball past z 42 with no base charged, so the score
        // stays 0 and no goal text appears.
        Place("Alice", 4.5f, 24);
        GiveBall("Alice");
        Shoot();
        Run("wait 0.8");
        Assert.True(Ball.transform.position.z > 42);
        Assert.Equal(0, Manager.teams[0].score);
        Assert.False(Active("GoalText"));
    }

    [Fact]
    public void TheBallHeldTooLongDropsAndLosesItsTeam()
    {
        Play();
        GiveBall("Alice");
        // After 7 seconds of carrying, the gauge is red and between a quarter and 0.35 full, with
        // the discharge sound playing.
        Run("wait 7");
        Image gauge = Find("GaugeLeft").GetComponent<Image>();
        Assert.Equal(Color.red, gauge.color);
        Assert.InRange(gauge.fillAmount, 0.25f, 0.35f);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, Sound("event:/Match/BallDischarge").State);

        // At 10.1 seconds the ball has dropped, lost its team (-1) and left Alice, and the gauge
        // is empty.
        Run("wait 3.1");
        Assert.False(Ball.catchBall);
        Assert.Equal(-1, Ball.idTeam);
        Assert.Null(Man("Alice").ballChild);
        Assert.Equal(0, gauge.fillAmount);

        // She walks off the ball dropped at her feet.
        Vector3 before = Man("Alice").transform.position;
        Run("axis K_MainHorizontal -1", "wait 1", "axis K_MainHorizontal 0");
        Assert.True(Vector3.Distance(before, Man("Alice").transform.position) > 1);
    }

    [Fact]
    public void ATackleStunsTheHolderUnlessTheyDodge()
    {
        Play();
        // Bob faces Alice with the ball and starts a dodge through his own RPC; Alice's tackle
        // from 9 units away then fails to stun him, and he keeps the ball.
        Place("Bob", -6, 30, 180);
        GiveBall("Bob");
        Run($"rpc Bob \"{Man("Bob").name}\" CmdStartDodge");
        Assert.True(Man("Bob").isDodging);
        Place("Alice", -6, 21);
        Run("axis K_MainVertical 1", "wait 1.5", "press B_Button", "wait 0.5", "axis K_MainVertical 0");
        Assert.False(Man("Bob").stunned);
        Assert.Equal(Man("Bob"), Ball.playerCatcher);

        // With the dodge ended, the same tackle stuns Bob, counts one tackle hit for Alice and
        // takes the ball from him.
        Run($"rpc Bob \"{Man("Bob").name}\" CmdEndDodge", "wait 1.5");
        Place("Alice", -6, 21);
        Run("axis K_MainVertical 1", "wait 1.5", "press B_Button", "frames 10", "axis K_MainVertical 0");
        Assert.True(Man("Bob").stunned);
        Assert.Equal(1, GamePlayerOf("Alice").nbTackleHit);
        Assert.NotEqual(Man("Bob"), Ball.playerCatcher);
        Assert.True(Started("event:/Player/Tackled"));
        AssertNoException();
    }

    [Fact]
    public void AFallRespawnsThePlayerAfterFiveSecondsAndTheBallAtItsSpawn()
    {
        Play();
        // From x -38, moving with horizontal -1, Alice must be respawning within five seconds.
        Place("Alice", -38, 0, 270);
        GiveBall("Alice");
        Run("axis K_MainHorizontal -1");
        RunUntil(() => Man("Alice").isRespawning, 5);
        Run("axis K_MainHorizontal 0", "frames 1");
        // One frame into the respawn the counter reads 4, the camera sits at (0, 40, 0) and the
        // ball has no carrier and lies near x 0.
        Assert.Equal("4", TextOf("RespawnSeconds"));
        Assert.Equal(new Vector3(0, 40, 0), Manager.MainCam.transform.position);
        Assert.Null(Ball.playerCatcher);
        Assert.Equal(0, Ball.transform.position.x, 1);

        // After five seconds Alice stands at (-6, 0, -30) within 0.05, the counter is hidden, and
        // she can run forward again.
        Run("wait 5");
        Assert.False(Man("Alice").isRespawning);
        Assert.Equal(new Vector3(-6, 0, -30), Man("Alice").transform.position, new ApproxVector());
        Assert.False(Find("RespawnSeconds").GetComponent<Text>().enabled);
        Run("axis K_MainVertical 1", "wait 1");
        Assert.True(Man("Alice").transform.position.z > -28);
    }

    [Fact]
    public void SlideJumpWallRideAndTheBumper()
    {
        Play();
        // After two seconds of running, a slide drops the controller height to 1 and restores 2.6
        // by 0.75 seconds; a jump then lifts her above y 1.
        Run("axis K_MainVertical 1", "wait 2", "press Slide", "wait 0.25");
        Assert.Equal(1, Man("Alice").GetComponent<CharacterController>().height);
        Run("wait 0.5");
        Assert.Equal(2.6f, Man("Alice").GetComponent<CharacterController>().height);
        Run("press A_Button", "wait 0.3");
        Assert.True(Man("Alice").transform.position.y > 1);

        // At x -28.5, moving left, she wall-runs with gravity 0; set down at (-20, -23), the
        // bumper lifts her above y 3 within a second.
        Place("Alice", -28.5f, -10);
        Run("axis K_MainHorizontal -0.3", "frames 10");
        Assert.True(Man("Alice").anim.GetBool("wallRunLeft"));
        Assert.Equal(0, Man("Alice").gravity);

        Place("Alice", -20, -23);
        Run("axis K_MainHorizontal 0", "wait 1");
        Assert.True(Man("Alice").transform.position.y > 3);
    }

    [Fact]
    public void TeamColoursXrayLayersNamesArrowAndMarkers()
    {
        Play(withCarol: true);
        // Carol and Bob wear their teams' tops, Bob's x-ray mesh is on the team B layer while
        // Alice's own is off, and the camera renders the team A x-ray layer.
        Assert.Equal("RedTop", Man("Carol").GetComponent<TeamColor>().clothes[2].GetComponent<SkinnedMeshRenderer>().material.name);
        Assert.Equal("BlueTop", Man("Bob").GetComponent<TeamColor>().clothes[2].GetComponent<SkinnedMeshRenderer>().material.name);
        Assert.Equal(LayerMask.NameToLayer("Xray-teamB"), Man("Bob").GetComponent<TeamColor>().XrayVisibleMesh.layer);
        Assert.False(Man("Alice").GetComponent<TeamColor>().XrayVisibleMesh.activeSelf);
        Assert.NotEqual(0, Manager.MainCam.cullingMask & (1 << LayerMask.NameToLayer("Xray-teamA")));

        // Carol's floating name shows for Alice while Bob's is inactive; set down at (0, 0),
        // Carol's name renderer turns off.
        MeshRenderer carolName = Man("Carol").GetComponentInChildren<PlayerName3D>().GetComponent<MeshRenderer>();
        Assert.True(carolName.enabled);
        Assert.Equal("Carol", carolName.GetComponent<TextMesh>().text);
        Assert.False(Man("Bob").transform.Find("PlayerName3D").gameObject.activeSelf);
        Place("Carol", 0, 0);
        Run("frames 1");
        Assert.False(carolName.enabled);

        GameObject arrow = Man("Alice").GetComponentInChildren<TargetDirectionHelp>().gameObject;
        Assert.True(arrow.GetComponent<MeshRenderer>().enabled);
        // The arrow points along the horizontal direction from Alice to the ball; both sides are
        // flattened and normalised, so only direction is compared, within ApproxVector's 0.05.
        Assert.Equal(Flat(Manager.ball.transform.position - Man("Alice").transform.position), Flat(arrow.transform.position - Man("Alice").transform.position), new ApproxVector());
        Assert.True(Find("BallIndicator").GetComponent<Image>().enabled);
        // Once Alice holds the ball, the ball indicator and the arrow hide, and the camera stops
        // rendering the Xray-able layer.
        GiveBall("Alice");
        Run("frames 1");
        Assert.False(Find("BallIndicator").GetComponent<Image>().enabled);
        Assert.False(arrow.activeSelf);
        Assert.Equal(0, Manager.MainCam.cullingMask & (1 << LayerMask.NameToLayer("Xray-able")));
    }

    /// <summary>
    /// A vector straight up or down flattens to zero, and Unity's normalized then returns the zero
    /// vector.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z).normalized;

    [Fact]
    public void SkillsGoToTheOtherClientsAndShowTheirIcons()
    {
        Play();
        GiveBall("Alice");
        // Y makes Alice Invulnerable with the basketball skill sound; 2.1 seconds later she is
        // back to None, and 4.6 seconds in the counter reads 17 with the fill between 0.1 and 0.2.
        Run("press Y_Button");
        Assert.Equal(PlayerManager.State.Invulnerable, Man("Alice").playermanager.state);
        Assert.True(Started("event:/Player/UltBasket"));
        Run("wait 2.1");
        Assert.Equal(PlayerManager.State.None, Man("Alice").playermanager.state);
        Run("wait 2.5");
        Assert.Equal("17", TextOf("SkillCount"));
        Assert.InRange(Find("SkillFill").GetComponent<Image>().fillAmount, 0.1f, 0.2f);

        SpriteRenderer bobIcon = Man("Bob").GetComponentInChildren<DisplaySkillUse>().GetComponent<SpriteRenderer>();
        // Bob's skill RPCs turn his icon on with the RugbyUse sprite and off again, while Alice's
        // icon stays off.
        Run($"rpc Bob \"{Man("Bob").name}\" CmdUseSkill", "frames 1");
        Assert.True(bobIcon.enabled);
        Assert.Equal("RugbyUse", bobIcon.sprite.name);
        Run($"rpc Bob \"{Man("Bob").name}\" CmdStopSkill", "frames 1");
        Assert.False(bobIcon.enabled);
        Assert.False(Man("Alice").GetComponentInChildren<DisplaySkillUse>().GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void FootballPassAimsAtTheAllyInSightNearTheScreenCentre()
    {
        Play("Football", withCarol: true);
        // Alice at z -10 and Carol 15 units ahead on the same line; after a slight downward look
        // Carol becomes Alice's pass target and the ally indicator shows.
        Place("Alice", 0, -10);
        Place("Carol", 0, 5);
        GiveBall("Alice");
        // The view looks down a little, on Carol.
        Run("axis \"Mouse Y\" -1", "frames 1", "axis \"Mouse Y\" 0", "frames 2");
        FootballSkill football = Man("Alice").GetComponent<FootballSkill>();
        Assert.Equal(Man("Carol"), football.allyToThrow);
        Assert.True(Man("Alice").useTargetToAim);
        Assert.True(Find("AllyIndicator").GetComponent<Image>().enabled);

        // A box set between them at (0, 2, 0), and then Carol moved 15 units aside, each clear the
        // target, and the indicator hides.
        GameObject wall = Example.Scenes.Box("Wall", null, new Vector3(0, 2, 0), new Vector3(10, 6, 1), false);
        Run("frames 2");
        Assert.Null(football.allyToThrow);
        Object.Destroy(wall);
        Place("Carol", 15, 5);
        Run("frames 2");
        Assert.Null(football.allyToThrow);
        Assert.False(Find("AllyIndicator").GetComponent<Image>().enabled);
    }

    [Fact]
    public void RugbyRushTacklesTheOpponentItTouches()
    {
        Play("Rugby");
        // Playing Rugby, Alice runs at Bob from 15 units away and uses her skill; the rush stuns
        // him, frees the ball and plays its sound.
        Place("Bob", -6, 30, 180);
        GiveBall("Bob");
        Place("Alice", -6, 15);
        Run("axis K_MainVertical 1", "wait 1.5", "press Y_Button", "wait 0.6", "axis K_MainVertical 0");
        Assert.True(Man("Bob").stunned);
        Assert.NotEqual(Man("Bob"), Ball.playerCatcher);
        Assert.True(Started("event:/Player/UltRugby"));
    }

    [Fact]
    public void ScoreboardShowsWhileInfoIsHeld()
    {
        Play(withCarol: true);
        // Bob's lag property 42 appears as his ping; holding Info lists Alice and Carol on red,
        // and Bob with Rugby and 0 goals on blue.
        Run("prop Bob PlayerLagValue 42", "hold Info", "frames 2");
        Assert.True(Active("ScoreboardTeams"));
        Assert.Equal(new[] { "Alice", "Carol" }, Find("TeamRedRows").GetComponentsInChildren<PlayerInfo>().Select(r => r.labbelName.text));
        PlayerInfo bob = Find("TeamBlueRows").GetComponentInChildren<PlayerInfo>();
        Assert.Equal(new[] { "Bob", "Rugby", "0", "42" }, new[] { bob.labbelName.text, bob.labbelSport.text, bob.labbelGoal.text, bob.labbelPing.text });
        Run("release Info", "frames 1");
        Assert.False(Active("ScoreboardTeams"));
        // Holding Info again gives exactly three rows, one for each player, so no rows remain from
        // the first hold.
        Run("hold Info", "frames 1");
        Assert.Equal(3, Object.FindObjectsOfType<PlayerInfo>().Length);
    }

    [Fact]
    public void RightArrowMovesTheViewToTheNextPlayer()
    {
        Play();
        Assert.Contains("Don't pick", Run("press RightArrow"));
        // After RightArrow, Bob's free-look camera is active and the main camera stands at its
        // position.
        Assert.True(Man("Bob").vcamFreeLook.activeSelf);
        Assert.Equal(Man("Bob").vcamFreeLook.transform.position, Manager.MainCam.transform.position);
    }

    [Fact]
    public void ASpectatorFollowsPlayersAndHidesTheUi()
    {
        // As a spectator on team 2 Alice has no skill HUD; RB follows Bob and then Carol, B
        // returns the camera to PosCamSpawn, and Y toggles the in-game panel.
        StartMatch(2, ("Bob", 0), ("Carol", 1));
        Run("wait 20");
        Assert.False(Active("SkillHud"));
        Assert.False(Find("SpectatedName").GetComponent<Text>().enabled);

        Run("press RB_Button");
        Assert.Equal("Bob", TextOf("SpectatedName"));
        Assert.True(Man("Bob").vcamFreeLook.activeSelf);
        Assert.Equal(Man("Bob").vcamFreeLook.transform.position, Manager.MainCam.transform.position);
        Run("press RB_Button");
        Assert.Equal("Carol", TextOf("SpectatedName"));
        Assert.False(Man("Bob").vcamFreeLook.activeSelf);

        Run("press B_Button");
        Assert.False(Find("SpectatedName").GetComponent<Text>().enabled);
        Assert.Equal(Find("PosCamSpawn").transform.position, Manager.MainCam.transform.position);

        Run("press Y_Button");
        Assert.False(Active("InGamePanel"));
        Assert.False(InGameUIManager.sInstance.visible);
        Run("press Y_Button");
        Assert.True(Active("InGamePanel"));
    }
}

/// <summary>
/// Treats vectors less than 0.05 apart as equal, for the Assert.Equal overloads that take a
/// comparer.
/// </summary>
class ApproxVector : System.Collections.Generic.IEqualityComparer<Vector3>
{
    public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.05f;
    /// <summary>
    /// Returns 0 for every vector, so hashing never separates two vectors that Equals counts as
    /// equal.
    /// </summary>
    public int GetHashCode(Vector3 v) => 0;
}
