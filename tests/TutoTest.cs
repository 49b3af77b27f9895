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

    protected void DoTheMoves() => Run("axis Vertical 1", "frames 1", "axis Vertical -1", "frames 1", "axis Vertical 0",
        "axis Horizontal 1", "frames 1", "axis Horizontal -1", "frames 1", "axis Horizontal 0");

    /// <summary>Runs to the ball, catches it and carries it through the charging base.</summary>
    protected void CatchAndCharge()
    {
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        HoldUntil("K_MainVertical", 1, () => Ball.chargeBall > 0);
    }

    protected void Shoot() => Run("axis LT_Button 1", "frames 2", "axis RT_Button 1", "frames 1", "axis RT_Button 0", "axis LT_Button 0");

    /// <summary>Crosses over to the second lane (the horizontal axis runs to -x).</summary>
    protected void ToSecondLane() => HoldUntil("K_MainHorizontal", -1, () => PlayerGo.transform.position.x > 9);
}
