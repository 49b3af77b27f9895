/*
 * Checks the ball in the first lanes: catching, carrying and charging it, what becomes of
 * uncharged, missed and gap shots, the respawn zone, and the enemy zone spawning the AI. Tests
 * move only by holding axes through HoldUntil, and BallAt reads the ball's position after each
 * phase.
 */
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutoBallTests : TutoTest
{
    static Vector3 BallAt => Find("Ball").transform.position;

    [Fact]
    public void CaughtBallIsCarriedAndChargedAtTheBase()
    {
        Assert.True(Find("BallIndicator").GetComponent<Image>().enabled);
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        Vector3 anchor = Find("BallAnchor").transform.position;
        // Carried, the ball sits 0.25 below BallAnchor, to two decimals, and the on-screen ball
        // indicator is hidden.
        Assert.Equal(anchor.y - 0.25f, BallAt.y, 2);
        Assert.False(Find("BallIndicator").GetComponent<Image>().enabled);

        HoldUntil("K_MainVertical", 1, () => Ball.chargeBall > 0);
        // Entering the base starts the charging particles exactly once and plays the beacon sound.
        // 1.1 s later the force shield is active.
        Assert.Equal(1, Find("ChargingParticles").GetComponent<ParticleSystem>().PlayCount);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Player/Beacon").State);
        Run("wait 1.1");
        Assert.True(Find("ForceShield").activeSelf);
    }

    [Fact]
    public void UnchargedShotIntoTheGoalIsNotSentBack()
    {
        HoldUntil("K_MainVertical", 1, () => PlayerGo.transform.position.z > 17);
        Assert.Equal(0, Ball.chargeBall);
        Shoot();
        Run("wait 1.5");
        Assert.True(Tuto.scoreAGoal);
        // An uncharged goal counts, but the ball stays beyond z 30, no goal sound starts and the
        // launch sound starts once.
        Assert.True(BallAt.z > 30);
        Assert.Equal(0, Sound("event:/Player/Goal").Starts);
        Assert.Equal(1, Sound("event:/Player/LaunchBall").Starts);
    }

    [Fact]
    public void MissedChargedShotGoesOutsideAndLosesItsCharge()
    {
        CatchAndCharge();
        HoldUntil("K_MainHorizontal", 1, () => PlayerGo.transform.position.x > 6.5f);
        Shoot();
        Run("wait 1.1");
        // A charged shot from beyond x 6.5 misses, and the ball ends near x 0 with its charge back
        // at 0.
        Assert.Equal(0f, BallAt.x, 1);
        Assert.Equal(0, Ball.chargeBall);
    }

    [Fact]
    public void BallThrownIntoTheGapComesBackToTheRespawn()
    {
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        HoldUntil("K_MainHorizontal", -1, () => PlayerGo.transform.position.x < -13.5f);
        Shoot();
        Run("wait 1.2");
        // A shot from beyond x -13.5 leaves the ball back near x 0 after 1.2 s.
        Assert.Equal(0f, BallAt.x, 1);
    }

    [Fact]
    public void RespawnZoneTakesTheBallToItsRespawn()
    {
        HoldUntil("K_MainVertical", 1, () => Ball.CheckIfPlayerHasBall(PlayerGo));
        ToSecondLane();
        HoldUntil("K_MainVertical", 1, () => !Ball.CheckIfPlayerHasBall(PlayerGo));
        // Carried on into the second lane, the ball is lost with the player between z 24 and 29,
        // and it reappears at z 14.
        Assert.InRange(PlayerGo.transform.position.z, 24, 29);
        Assert.Equal(14f, BallAt.z, 1);
    }

    [Fact]
    public void EnemyZoneSpawnsTheAIOnceAndStartsTheTimer()
    {
        ToSecondLane();
        Find("Door").SetActive(false);
        HoldUntil("K_MainVertical", 1, () => Step == "tutoEnemy");
        Assert.True(Find("TimerText").GetComponent<Text>().enabled);
        Assert.NotNull(Tuto.IAtuto);

        // Walking back below z 34 and in again past z 37 must leave a single AiAgent in the scene.
        HoldUntil("K_MainVertical", -1, () => PlayerGo.transform.position.z < 34);
        HoldUntil("K_MainVertical", 1, () => PlayerGo.transform.position.z > 37);
        Assert.Single(Object.FindObjectsOfType<AiAgent>());
    }
}
