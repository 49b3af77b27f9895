/*
 * Acts as a base trigger in the tutorial. The first time the player or an AI agent enters while
 * holding its ball, it starts the ball's charging effect and then deactivates itself. Only the
 * public field or the Activated property can arm it again.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

public class Tuto_Base_FX : MonoBehaviour
{
    private TutorialsManager tuto;
    public bool activated = true;
    private SoundPlayer soundPlayer;
    public bool Activated
    {
        get
        {
            return activated;
        }

        set
        {
            activated = value;
        }
    }

    private void Start()
    {
        soundPlayer = FindObjectOfType<SoundPlayer>();
    }

    /// <summary>
    /// The player is checked before the agent. Both start charging with team 0, which Tuto_Ball_FX
    /// maps to red. Only the player branch plays the base sound. Clearing activated in the player
    /// branch stops the agent branch from firing in the same call.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        PlayerTuto player = other.GetComponent<PlayerTuto>();

        if (player && player.ball != null)
        {
            Bounce playerBounce = player.ball.GetComponent<Bounce>();
            Tuto_Ball_FX playerBallFX = player.ball.GetComponent<Tuto_Ball_FX>();

            if (playerBounce != null && activated)
            {
                if (playerBounce.CheckIfPlayerHasBall(player.gameObject))
                {
                    soundPlayer.StartBalise();
                    playerBallFX.ActivateCharging(0);
                    activated = false;
                }
            }
        }

        AiAgent agent = other.GetComponent<AiAgent>();

        if (agent && agent.ball != null)
        {
            Bounce agentBounce = agent.ball.GetComponent<Bounce>();
            Tuto_Ball_FX agentBallFX = agent.ball.GetComponent<Tuto_Ball_FX>();

            if (agentBounce != null && activated)
            {
                if (agentBounce.CheckIfPlayerHasBall(agent.gameObject))
                {
                    agentBallFX.ActivateCharging(0);
                    activated = false;
                }

            }
        }

    }
}
