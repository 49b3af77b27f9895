/*
 * Checks the player's moves in the tutorial scene: run speed and braking, turning the view, jump,
 * slide, tackle, dodge, aim boost and camera lock, and the bumper and wall run. Several tests
 * first try a move when its condition is not met and assert that nothing happened. They then meet
 * the condition and assert that it works, so the order of steps inside each test matters.
 */
using UnityEngine;
using Xunit;

public class TutoMovesTests : TutoTest
{
    static float Speed => Player.forwardVelocity;
    static Animator Anim => PlayerGo.GetComponent<Animator>();

    [Fact]
    public void RunningAcceleratesAlongTheCameraAndBrakes()
    {
        Run("axis K_MainVertical 1", "wait 1");
        // Checked to whole units: speed is 4 after 1 s and 10 after 3 s. Letting go halves it to 5
        // in 0.25 s, and it reaches 0 within 0.3 s more.
        Assert.Equal(4f, Speed, 0);
        Assert.True(PlayerGo.transform.position.z > 1.5f);
        Run("wait 2");
        Assert.Equal(10f, Speed, 3);
        Run("axis K_MainVertical 0", "wait 0.25");
        Assert.Equal(5f, Speed, 0);
        Run("wait 0.3");
        Assert.Equal(0f, Speed, 3);
    }

    [Fact]
    public void TheViewTurnsWithTheLookAxisAndTheRunAndTheAimFollowIt()
    {
        Run("axis \"Mouse X\" 1", "wait 0.3", "axis \"Mouse X\" 0", "axis K_MainVertical 1", "wait 1", "axis K_MainVertical 0", "frames 1");
        // 0.3 s of full Mouse X turns the camera to yaw 90. The run that follows therefore goes
        // along +x with z kept at 0, and the aim marker lies more than 20 along x.
        Assert.Equal(90f, Camera.main.transform.eulerAngles.y, 1);
        Assert.True(PlayerGo.transform.position.x > 1.5f);
        Assert.Equal(0f, PlayerGo.transform.position.z, 1);
        Vector3 aim = Find("AimMarker").transform.position - PlayerGo.transform.position;
        Assert.True(aim.x > 20 && Mathf.Abs(aim.z) < 1);
    }

    [Fact]
    public void JumpLandsAndCanBeMadeAgainAfterItsLandingEvent()
    {
        Run("frames 2", "press A_Button", "wait 0.3");
        Assert.True(PlayerGo.transform.position.y > 1);
        Run("wait 0.6");
        // 0.9 s after the press the player is back at y 0 with jumped cleared, and a second press
        // lifts it again.
        Assert.Equal(0f, PlayerGo.transform.position.y, 2);
        Assert.False(Anim.GetBool("jumped"));
        Run("press A_Button", "wait 0.3");
        Assert.True(PlayerGo.transform.position.y > 1);
    }

    [Fact]
    public void SlideNeedsSpeedAboveSixAndEndsWithItsEvent()
    {
        // At 1 s of running (speed about 4) X does nothing. One second more and X starts a slide,
        // which shrinks the controller height from 2.6 to 1 until it ends within 0.8 s of the
        // press.
        Run("axis K_MainVertical 1", "wait 1", "press X_Button", "frames 1");
        Assert.False(Player.isSliding);

        Run("wait 1", "press X_Button", "wait 0.3");
        Assert.True(Player.isSliding);
        Assert.Equal(1f, PlayerGo.GetComponent<CharacterController>().height);
        Run("wait 0.5");
        Assert.False(Player.isSliding);
        Assert.Equal(2.6f, PlayerGo.GetComponent<CharacterController>().height);
    }

    [Fact]
    public void TackleNeedsSpeedAboveFiveAndEndsWithItsEvent()
    {
        // At 1 s of running B does nothing. Half a second later B sets tackle, which clears within
        // 0.5 s.
        Run("axis K_MainVertical 1", "wait 1", "press B_Button");
        Assert.False(Anim.GetBool("tackle"));
        Run("wait 0.5", "press B_Button");
        Assert.True(Anim.GetBool("tackle"));
        Run("wait 0.5");
        Assert.False(Anim.GetBool("tackle"));
    }

    [Fact]
    public void DodgesOnlyWithTheBall()
    {
        // Without the ball RB does not dodge. With it, RB dodges right and shifts x, and later
        // holding LB for two frames switches to a left dodge.
        Run("frames 2", "press RB_Button", "frames 1");
        Assert.False(Player.dodgeRight);

        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        float x = PlayerGo.transform.position.x;
        Run("press RB_Button", "frames 1");
        Assert.True(Player.dodgeRight);
        Run("wait 0.3");
        Assert.NotEqual(x, PlayerGo.transform.position.x, 1);
        Run("wait 0.3", "hold LB_Button", "frames 2", "release LB_Button");
        Assert.False(Player.dodgeRight);
        Assert.True(Player.dodgeLeft);
    }

    [Fact]
    public void AimBoostsOnlyWithTheBallAndR3LocksTheCameraOnlyWithout()
    {
        // Without the ball LT does not boost, and R3 toggles the ball-lock camera. The lock is
        // turned on again before the catch so the test can show that catching turns it off.
        Run("axis LT_Button 1", "frames 2");
        Assert.False(Player.boosted);
        Run("axis LT_Button 0", "press R3", "frames 1");
        Assert.True(Find("VcamBallLock").activeSelf);
        Run("press R3", "frames 1");
        Assert.False(Find("VcamBallLock").activeSelf);

        Run("press R3", "frames 1");
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        Assert.False(Find("VcamBallLock").activeSelf);
        Run("axis LT_Button 1", "frames 2");
        Assert.True(Player.boosted);
        Assert.True(Find("PathLine").GetComponent<LineRenderer>().enabled);
    }

    [Fact]
    public void BumperLaunchesAndTheRideWallCarriesAlong()
    {
        // Past x -13.6, running up to z 5 and jumping reaches the bumper, which must lift the
        // player above y 3 within 3 s.
        HoldUntil("K_MainHorizontal", -1, () => PlayerGo.transform.position.x < -13.6f);
        Run("axis K_MainVertical 1");
        while (PlayerGo.transform.position.z < 5) Run("frames 1");
        Run("press A_Button");
        HoldUntil("K_MainVertical", 1, () => PlayerGo.transform.position.y > 3, 3);

        // Pushing left past x -28.4 and then on for 20 frames reaches a wall, where a wall-run
        // flag is set and gravity is 0.
        HoldUntil("K_MainHorizontal", -1, () => PlayerGo.transform.position.x < -28.4f, 10);
        Run("axis K_MainVertical 1", "axis K_MainHorizontal -1", "frames 20");
        Assert.True(Anim.GetBool("wallRunRight") || Anim.GetBool("wallRunLeft"));
        Assert.Equal(0f, Player.gravity);
    }
}
