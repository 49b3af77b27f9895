/*
 * Plays the enemy step against the AI through the host. It covers the AI carrying a loose ball to
 * its base and goal, tackles in both directions, the dodge, and the AI turning teammate. Each test
 * enters with EnterEnemyZone, then steers frame by frame until a distance or a flag is reached.
 * Each such wait is capped by a frame count, so a run that goes wrong fails its asserts instead of
 * hanging.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutoAiTests : TutoTest
{

    /// <summary>Runs back down the course until facing it, so that the ball is on the far side from the AI.</summary>
    void TurnAround()
    {
        // Holds the stick back and steps one frame at a time until the player faces almost
        // straight down negative z (forward.z at or below -0.95).
        for (Run("axis K_MainVertical -1"); PlayerGo.transform.forward.z > -0.95f;) Run("frames 1");
        Run("axis K_MainVertical 0");
    }

    void WaitForAiWithin(float distance)
    {
        // The cap is 600 frames, 10 s at the 60 frames per second HoldUntil counts on.
        for (int i = 0; i < 600 && Vector3.Distance(Ai.transform.position, PlayerGo.transform.position) > distance; i++) Run("frames 1");
    }

    [Fact]
    public void EnemyTakesTheLooseBallAndCarriesItToTheBaseAndTheGoal()
    {
        EnterEnemyZone(false);
        Run("wait 2");
        Assert.True(Ball.CheckIfPlayerHasBall(Ai));
        float before = Vector3.Distance(Ai.transform.position, Find("AIBaseCharge").transform.position);
        Run("wait 0.5");
        Assert.True(Vector3.Distance(Ai.transform.position, Find("AIBaseCharge").transform.position) < before);
        Assert.False(Tuto.scoreAGoal);
        Run("wait 3");
        Assert.True(Tuto.scoreAGoal);
        Assert.Null(Ball.playerCatcher);
    }

    [Fact]
    public void EnemyTacklesThePlayerWhoseStunEndsWithItsEvent()
    {
        EnterEnemyZone(true, true);
        TurnAround();
        // The next single frame must bring the tackle. The AI then holds the ball, the camera
        // shows the Xray-able layer and the player's getTackled flag is set.
        WaitForAiWithin(1.4f);
        Run("frames 1");
        Assert.True(Ball.CheckIfPlayerHasBall(Ai));
        Assert.NotEqual(0, Player.mainCamera.cullingMask & (1 << LayerMask.NameToLayer("Xray-able")));
        Assert.True(PlayerGo.GetComponent<Animator>().GetBool("getTackled"));
        Run("frames 1");
        Assert.Equal("0 : 0", Find("TimerText").GetComponent<Text>().text);
        Run("wait 1.6");
        Assert.False(PlayerGo.GetComponent<Animator>().GetBool("getTackled"));
    }

    [Fact]
    public void DodgeMakesTheTackleFail()
    {
        EnterEnemyZone(true, true);
        TurnAround();
        // The dodge is pressed at 1.62 m, a little farther out than the 1.4 m the tackle test
        // waits for, so it comes before the tackle lands.
        WaitForAiWithin(1.62f);
        Run("press RB_Button");
        for (int i = 0; i < 20 && !AiManager.failedTackle; i++) Run("frames 1");
        Assert.True(AiManager.failedTackle);
        Assert.True(Ball.CheckIfPlayerHasBall(PlayerGo));
    }

    [Fact]
    public void PlayersTackleStunsTheAIAndTakesTheBall()
    {
        EnterEnemyZone(false);
        Run("wait 1.5");
        Assert.True(Ball.CheckIfPlayerHasBall(Ai));
        // Each frame steers along the unit vector to the AI, and presses tackle only above speed 5
        // within 4 m, the speed TutoMovesTests shows the tackle needs.
        for (int i = 0; i < 600 && !Ball.CheckIfPlayerHasBall(PlayerGo); i++)
        {
            Vector3 to = Ai.transform.position - PlayerGo.transform.position;
            Run($"axis K_MainHorizontal {to.x / to.magnitude}", $"axis K_MainVertical {to.z / to.magnitude}", "frames 1");
            if (Player.forwardVelocity > 5 && to.magnitude < 4) Run("press B_Button");
        }
        Assert.True(Ball.CheckIfPlayerHasBall(PlayerGo));
        // The tackled AI's NavMeshAgent stays stopped while stunned and moves again 1.6 s later.
        Assert.True(Ai.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped);
        Run("axis K_MainHorizontal 0", "axis K_MainVertical 0", "wait 1.6");
        Assert.False(Ai.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped);
    }

    [Fact]
    public void KeepingTheBallFifteenSecondsMakesTheAIATeammateWhoPassesBack()
    {
        EnterEnemyZone(true, true);
        // After 14 s the step is still tutoEnemy and the timer reads 0 : 14. The next 1.2 s starts
        // from phase 14 so the circle carries on, passing 15 s and making the AI a teammate.
        RunInCircles(14);
        Assert.Equal("tutoEnemy", Step);
        Assert.Equal("0 : 14", Find("TimerText").GetComponent<Text>().text);
        RunInCircles(1.2f, 14);
        Assert.Equal("tutoTeamMates", Step);
        Assert.Equal(AIManager.StateAITuto.TeamMate, AiManager.stateAI);

        PassToTheTeammate();
        Assert.True(Tuto.passTheBallDone);
        Assert.Equal("tutoSkills", Step);
    }
}

