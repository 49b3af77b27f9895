/*
 * Plain data holder for tutorial AI: a StateAITuto role, tackle and launch flags, and a
 * PlayerManager link, all as public fields.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class AIManager : MonoBehaviour
{
    public StateAITuto stateAI;

    public bool playerHasLaunch;
    public bool failedTackle;
    public bool hasLaunch;
    public bool canTackle = true;
    public bool isShooter;

    public PlayerManager playerManager;

    public enum StateAITuto
    {
        Enemies,
        TeamMate,
        FreeTry,
        DISABLE
    }
}
