/*
 * Tests the free-try step, which firing the basketball skill opens. It covers the AI scoring to
 * five and the end panel, a charged goal by the player, and the back-to-menu button. The player's
 * goal test is a small steering loop that picks a target each frame from who holds the ball and
 * whether it is charged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutoFreeTryTests : TutoTest
{
    static Score Score => Find("Score").GetComponent<Score>();

    void StartFreeTry()
    {
        ReachSkillsStep();
        // Opens the class panel, picks basketball and fires its skill with Y; TutoSkillsTests
        // checks that this moves the step to tutoFreeTry.
        Run("press Info", "frames 1", "click BasketballClass", "frames 1", "press Y_Button", "frames 1");
        Assert.Equal("tutoFreeTry", Step);
    }

    [Fact]
    public void AIChargesAndScoresUntilFiveThenTheEndPanel()
    {
        StartFreeTry();
        Run("frames 1");
        Assert.Contains("ScoreAI: IA0", Run("show"));
        // The cap of 60 * 90 frames is 90 s at the 60 frames per second that HoldUntil counts on.
        for (int i = 0; i < 60 * 90 && Score.iaScore < 5; i++) Run("frames 1");
        Assert.Equal(5, Score.iaScore);
        Run("frames 1");
        Assert.True(Find("EndPanel").activeSelf);
        Assert.Equal("L'IA gagne !", Find("EndText").GetComponent<Text>().text);
        Assert.True(Score.isEndOfMatch);
        Assert.True(Ai.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped);

        // ReturnInGame hides the end panel and clears the end-of-match flag.
        Run("click ReturnInGame", "frames 1");
        Assert.False(Find("EndPanel").activeSelf);
        Assert.False(Score.isEndOfMatch);
    }

    [Fact]
    public void PlayersChargedGoalScoresForThePlayer()
    {
        StartFreeTry();
        Find("Door").SetActive(false);
        for (int i = 0; i < 60 * 60 && Score.playerScore == 0; i++)
        {
            // Take the ball back, charge it at the base (by its side, round the AI), come back 12 m
            // before the goal and shoot.
            Vector3 at = PlayerGo.transform.position;
            // The target is the ball while the player lacks it, and the charging base while the
            // ball is uncharged. Once it is charged the target is null, meaning head for (0, 0,
            // 26) and shoot.
            GameObject target = !Ball.CheckIfPlayerHasBall(PlayerGo) ? Find("Ball") : Ball.chargeBall == 0 ? Find("ChargingBase") : null;
            Vector3 goal = target != null ? target.transform.position : new Vector3(0, 0, 26);
            bool inBase = Mathf.Abs(at.x) < 3.6f && at.z > 22.4f && at.z < 25.6f;
            // Heading for the base from inside it, or from its near side left of x 5, the goal
            // becomes a side point at x 6 instead. That point is z 20 from inside and z 23
            // otherwise.
            if (target != null && target.name == "ChargingBase" && (inBase || (at.x < 5 && at.z < 23))) goal = new Vector3(6, 0, inBase ? 20 : 23);
            Vector3 to = goal - at;
            to.y = 0;
            // Within 0.5 m of the shooting point, the player stops, waits 0.6 s, shoots and waits
            // 1.5 s before the loop goes round again.
            if (target == null && to.magnitude < 0.5f)
            {
                Run("axis K_MainHorizontal 0", "axis K_MainVertical 0", "wait 0.6");
                Shoot();
                Run("wait 1.5");
                continue;
            }
            if (to.magnitude > 0.01f) Run($"axis K_MainHorizontal {to.x / to.magnitude}", $"axis K_MainVertical {to.z / to.magnitude}");
            Run("frames 1");
            // Tackles to win the ball back only when near, above speed 5, and while the AI holds
            // it.
            if (to.magnitude < 3 && Player.forwardVelocity > 5 && Ball.CheckIfPlayerHasBall(Ai)) Run("press B_Button");
        }
        Assert.Equal(1, Score.playerScore);
        Assert.Contains("ScorePlayer: Joueur1", Run("show"));
    }

    [Fact]
    public void BackToMenuLoadsTheMenu()
    {
        // The end panel is shown by hand so the button is tested without playing a match.
        Find("EndPanel").SetActive(true);
        Run("click BackToMenu", "frames 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
