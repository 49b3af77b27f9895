// Helpers to play the tutorial through the host: hold an axis until what the player watches for
// happens, as a user would.
using System;
using UnityEngine;
using Xunit;

public abstract class TutoTest : HostTest
{
    protected TutoTest() : base("Title") { Run("load TutoScene", "frames 2"); }

    protected static GameObject PlayerGo => Find("Player");
    protected static PlayerTuto Player => PlayerGo.GetComponent<PlayerTuto>();
    protected static Bounce Ball => Find("Ball").GetComponent<Bounce>();
    protected static TutorialsManager Tuto => Find("TutorialsManager").GetComponent<TutorialsManager>();
    protected static string Step => Tuto.currentTutorial.m_name;

    /// <summary>Holds the axis until the condition holds (or the time runs out), then lets go and lets the player stop.</summary>
    protected void HoldUntil(string axis, float value, Func<bool> done, float seconds = 10)
    {
        Run($"axis {axis} {value}");
        for (int i = 0; i < seconds * 60 && !done(); i++) Run("frames 1");
        Run($"axis {axis} 0", "wait 0.6");
        Assert.True(done(), $"{axis} {value}: not reached");
    }

    protected void DoTheMoves() => Run("axis K_MainVertical 1", "frames 1", "axis K_MainVertical -1", "frames 1", "axis K_MainVertical 0",
        "axis K_MainHorizontal -1", "frames 1", "axis K_MainHorizontal 1", "frames 1", "axis K_MainHorizontal 0");

    /// <summary>Runs to the ball, catches it and carries it through the charging base.</summary>
    protected void CatchAndCharge()
    {
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        HoldUntil("K_MainVertical", 1, () => Ball.chargeBall > 0);
    }

    protected void Shoot() => Run("axis LT_Button 1", "frames 2", "axis RT_Button 1", "frames 1", "axis RT_Button 0", "axis LT_Button 0");

    /// <summary>Opens the way (the door's rule is tested elsewhere) and walks into the AI's area; with the ball,
    /// past the respawn zones, which would take it.</summary>
    protected void EnterEnemyZone(bool withBall, bool keepRunning = false)
    {
        if (withBall) HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        ToSecondLane();
        foreach (string name in new[] { "Door", "ZoneCheckBasics", "ZoneAIRespawn", "ZoneBasicsRespawn" })
            if (withBall || name == "Door") Find(name).SetActive(false);
        if (!keepRunning) HoldUntil("K_MainVertical", 1, () => Step == "tutoEnemy");
        else for (Run("axis K_MainVertical 1"); Step != "tutoEnemy";) Run("frames 1");
    }

    /// <summary>Runs round a circle beyond the AI's zone, for that long: the AI, slower, never catches up.</summary>
    protected void RunInCircles(float seconds, float from = 0)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            float a = -(from + i * Time.FrameTime) * 1.2f;
            Run($"axis K_MainHorizontal {-Mathf.Cos(a)}", $"axis K_MainVertical {Mathf.Sin(a)}", "frames 1");
        }
        Run("axis K_MainHorizontal 0", "axis K_MainVertical 0");
    }

    protected static GameObject Ai => Tuto.IAtuto;
    protected static AIManager AiManager => Toolbox.Instance.Get<AIManager>();

    /// <summary>Keeps the ball from the AI for 15 s, then passes to it and gets it back: the skills step.</summary>
    protected void ReachSkillsStep()
    {
        EnterEnemyZone(true, true);
        RunInCircles(15.2f);
        PassToTheTeammate();
    }

    /// <summary>From 12 m behind the teammate, throws ahead: the AI (nearer) takes it, aims 0.5 s and passes back.</summary>
    protected void PassToTheTeammate()
    {
        for (int i = 0; i < 600; i++)
        {
            Vector3 to = Ai.transform.position - new Vector3(0, 0, 12) - PlayerGo.transform.position;
            to.y = 0;
            if (to.magnitude < 0.5f) break;
            Run($"axis K_MainHorizontal {to.x / to.magnitude}", $"axis K_MainVertical {to.z / to.magnitude}", "frames 1");
        }
        Run("axis K_MainHorizontal 0", "axis K_MainVertical 0", "wait 0.6");
        Shoot();
        for (int i = 0; i < 600 && !Tuto.passTheBallDone; i++) Run("frames 1");
        Run("frames 1");
    }

    /// <summary>Crosses over to the second lane, to the right.</summary>
    protected void ToSecondLane() => HoldUntil("K_MainHorizontal", 1, () => PlayerGo.transform.position.x > 9);
}
