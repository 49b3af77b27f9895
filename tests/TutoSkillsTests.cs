/*
 * Checks the skills step: picking a class in the class panel, the basketball skill and its
 * cooldown, a skill whose condition fails, the rugby rush, and the football pass aim and catch
 * sphere. Each test reaches the step with ReachSkillsStep, picks a class through ChooseClass and
 * fires the skill with Y.
 */
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutoSkillsTests : TutoTest
{
    static PlayerManager Manager => PlayerGo.GetComponent<PlayerManager>();

    void ChooseClass(string button)
    {
        Run("press Info", "frames 1");
        Assert.True(Find("ClassPanel").activeSelf);
        // The panel frees the cursor so a class button can be clicked, and the click closes the
        // panel.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run($"click {button}", "frames 1");
        Assert.False(Find("ClassPanel").activeSelf);
    }

    [Fact]
    public void BasketballActiveMakesTackleFailThenCoolsDownAndCompletesTheStep()
    {
        ReachSkillsStep();
        Assert.Equal("tutoSkills", Step);
        ChooseClass("BasketballClass");
        Assert.Equal(PlayerManager.TypeSports.Basketball, Manager.typeSport);
        Assert.IsType<BasketSkillOffline>(Player.skill);

        Assert.True(Ball.CheckIfPlayerHasBall(PlayerGo));
        // Fired with the ball, the basketball skill moves the step to tutoFreeTry and sets the AI
        // to FreeTry. It also makes the player invulnerable and the AI's tackle fail.
        Run("press Y_Button", "frames 1");
        Assert.Equal("tutoFreeTry", Step);
        Assert.Equal(AIManager.StateAITuto.FreeTry, AiManager.stateAI);
        Assert.True(Manager.activSkill);
        Assert.Equal(PlayerManager.State.Invulnerable, Manager.state);
        Assert.True(AiManager.failedTackle);

        // The skill is off again after 2.1 s. After 10 s more the fill is at half with the count
        // at 9, and 10.1 s later the ready sound plays and the skill can be used.
        Run("wait 2.1");
        Assert.False(Manager.activSkill);
        Run("wait 10");
        Assert.Equal(0.5f, Find("SkillFill").GetComponent<Image>().fillAmount, 1);
        Assert.Equal("9", Find("SkillCount").GetComponent<Text>().text);
        Run("wait 10.1");
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Player/ReadyForUlt").State);
        Assert.True(Player.skill.canUseSkill);
    }

    [Fact]
    public void SkillWhoseConditionFailsDoesNothing()
    {
        ReachSkillsStep();
        ChooseClass("RugbyClass");
        Assert.Equal(PlayerManager.TypeSports.Rugby, Manager.typeSport);
        // Standing with the ball, the rugby skill does not start and stays usable.
        Run("press Y_Button", "frames 1");
        Assert.False(Manager.activSkill);
        Assert.True(Player.skill.canUseSkill);
    }

    [Fact]
    public void RugbyRushesWhenRunningWithoutTheBall()
    {
        ReachSkillsStep();
        ChooseClass("RugbyClass");
        // Shooting gives the ball away first. After 1.6 s of running, Y starts the rush, which
        // ends within 0.9 s.
        Shoot();
        Run("axis K_MainVertical 1", "wait 1.6", "press Y_Button");
        Assert.True(Manager.activSkill);
        Assert.True(Player.tackleRugbyman);
        Run("wait 0.9");
        Assert.False(Manager.activSkill);
        Assert.False(Player.tackleRugbyman);
    }

    [Fact]
    public void FootballOpensTheCatchSphereWithoutTheBall()
    {
        ReachSkillsStep();
        ChooseClass("FootballClass");
        // With the ball, the pass aims at the teammate in sight, and not through a wall.
        FootballSkillOffline football = PlayerGo.GetComponent<FootballSkillOffline>();
        // Standing 10 m behind the AI along z makes it the pass target; a 10 by 6 by 1 box put
        // between them clears the target.
        PlayerGo.transform.position = Ai.transform.position - new Vector3(0, 0, 10);
        Run("frames 2");
        Assert.Equal(Ai.GetComponent<AiAgent>(), football.allyToThrow);
        GameObject wall = Example.Scenes.Box("Wall", null, Ai.transform.position - new Vector3(0, -1, 4), new Vector3(10, 6, 1), false);
        Run("frames 2");
        Assert.Null(football.allyToThrow);
        Object.Destroy(wall);
        SphereCollider sphere = PlayerGo.GetComponent<SphereCollider>();
        // With the ball, Y does not open the catch sphere. After shooting it away, Y opens the
        // sphere for less than 1.1 s.
        Run("press Y_Button", "frames 1");
        Assert.False(sphere.enabled);

        Shoot();
        Run("wait 0.5", "press Y_Button", "frames 1");
        Assert.True(sphere.enabled);
        Run("wait 1.1");
        Assert.False(sphere.enabled);
    }
}
