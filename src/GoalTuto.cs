/*
 * Scores a ball entering the tutorial goal. Every entry activates all base effects and flags the
 * goal on the tutorial manager. The shooter flag set at throw time then picks the side, with the
 * AI checked first. A point counts only when that side's ball has charge above 0; the charge is
 * then cleared and the base lights come on. The player scores only during or after the
 * "tutoFreeTry" tutorial and may then charge the base again.
 */
using UnityEngine;

public class GoalTuto : MonoBehaviour
{
    TutorialsManager tutoManager;
    Score majScore;
    Bounce bounce;

    Tuto_Base_FX[] fxBase;

    GameObject player;

    public GameObject baseLightSystem;

    private void Awake()
    {
        // Looks up each dependency once; every one is expected in the scene.
        majScore = FindObjectOfType<Score>();
        bounce = FindObjectOfType<Bounce>();
        tutoManager = FindObjectOfType<TutorialsManager>();
        fxBase = FindObjectsOfType<Tuto_Base_FX>();
        player = FindObjectOfType<PlayerTuto>().gameObject;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ball")
        {
            for (int i = 0; i < fxBase.Length; i++)
            {
                fxBase[i].activated = true;
            }
            tutoManager.scoreAGoal = true;
            if (Singleton<Toolbox>.Instance.Get<AIManager>().isShooter)
            {
                // The flag is cleared even when no point is given.
                Singleton<Toolbox>.Instance.Get<AIManager>().isShooter = false;

                if (tutoManager.IAtuto.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall > 0)
                {
                    majScore.iaScore++;
                    baseLightSystem.SetActive(true);
                    tutoManager.IAtuto.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall = 0;
                }
            }

            else if (Singleton<Toolbox>.Instance.Get<AIManager>().playerManager.isShooter)
            {
                Singleton<Toolbox>.Instance.Get<AIManager>().playerManager.isShooter = false;

                if (player.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall > 0)
                {
                    if (tutoManager.currentTutorial.m_name == "tutoFreeTry" || tutoManager.GetTutoState("tutoFreeTry") == true)
                    {
                        majScore.playerScore++;
                    }
                    baseLightSystem.SetActive(true);
                    player.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall = 0;
                    player.GetComponent<PlayerTuto>().canChargingBase = true;
                }
            }
        }
    }
}
