/*
 * Plays the tutorial's steps in order and checks that each hands over to the next: moves, catching
 * and charging the ball, the shot, the language of the step texts, and the slide and jump that
 * open the door. Step is read after each phase to see which tutorial is current.
 */
using FMOD.Studio;
using UnityEngine;
using Xunit;

public class TutoStepsTests : TutoTest
{
    [Fact]
    public void MovesThenBallChargeAndShotLeadOneToTheNext()
    {
        Assert.Contains("TutoText: Déplace-toi avec le stick gauche.", Run("show"));
        // One frame in each of the four directions completes the moves step. The next frame
        // returns to noTuto and hides the panel.
        DoTheMoves();
        Run("frames 1");
        Assert.Equal("noTuto", Step);
        Assert.False(Find("TutoPanel").activeSelf);

        HoldUntil("K_MainVertical", 1, () => Step == "tutoBall");
        Assert.Contains("TutoText: Attrape le ballon en courant dessus.", Run("show"));
        // Charging ends tutoBall and starts tutoShoot, which turns off the base light and sets the
        // base's Activated flag.
        CatchAndCharge();
        Assert.Equal("tutoShoot", Step);
        Assert.False(Find("BaseLight").activeSelf);
        Assert.True(Find("BaseAnimator").GetComponent<Animator>().GetBool("Activated"));

        Shoot();
        Run("wait 1.5");
        // The charged shot completes tutoShoot, plays the goal sound and puts the ball back at the
        // z of BallRespawn1.
        Assert.True(Tuto.GetTutoState("tutoShoot"));
        Assert.Equal("noTuto", Step);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Player/Goal").State);
        Vector3 ball = Find("Ball").transform.position, respawn = Find("BallRespawn1").transform.position;
        Assert.Equal(respawn.z, ball.z, 1);
        AssertNoException();
    }

    [Fact]
    public void StepTextsFollowTheChosenLanguage()
    {
        // The language is switched before the scene is reloaded, and the reloaded step text comes
        // out in English.
        Toolbox.Instance.Get<LanguageManager>().SwitchToEnglish();
        Run("load TutoScene", "frames 2");
        Assert.Contains("ToCompleteText: Go in all four directions.", Run("show"));
    }

    [Fact]
    public void SlideJumpAndTheBasicsOpenTheDoor()
    {
        DoTheMoves();
        CatchAndCharge();
        Shoot();
        Run("wait 1.5");
        ToSecondLane();
        // The player goes back below z 0 from the second lane, and running forward from there
        // reaches tutoSlide.
        HoldUntil("K_MainVertical", -1, () => PlayerGo.transform.position.z < 0);

        HoldUntil("K_MainVertical", 1, () => Step == "tutoSlide");
        // A slide ends tutoSlide, and the jump target stays hidden until tutoJump starts past z
        // 15.2.
        Run("axis K_MainVertical 1", "wait 1", "press X_Button", "frames 1");
        Assert.Equal("noTuto", Step);
        Assert.False(Find("JumpTarget").activeSelf);

        HoldUntil("K_MainVertical", 1, () => PlayerGo.transform.position.z > 15.2f);
        Assert.Equal("tutoJump", Step);
        Assert.True(Find("JumpTarget").activeSelf);
        Run("press A_Button", "wait 1");
        Assert.True(Tuto.GetTutoState("tutoJump"));

        // One frame after the jump step is done, the door is deactivated and its sound plays.
        Run("frames 1");
        Assert.False(Find("Door").activeSelf);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Tuto/Door").State);
        AssertNoException();
    }
}
