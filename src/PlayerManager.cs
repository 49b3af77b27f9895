/*
 * Per-player data with no logic: jump speed, a vulnerability State, the chosen sport with its
 * passive and active skills, and tackle and skill flags.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{
    public float jumpSpeed = 8f;

    public State state;

    public TypeSports typeSport;
    public PassifSkills passifSkill;
    public ActifSkills actifSkill;

    public bool activSkill;
    public bool hasTackle;
    public bool hasValidateSkill;
    public bool canTackle = true;
    public bool isShooter;

    public enum State
    {
        None,
        Invulnerable
    }

    public enum ActifSkills
    {
        DodgeTackle,
        RushAndTackle,
        CatchBall
    }

    public enum PassifSkills
    {
        JumpHigher,
        LongerTackle,
        PowerPass
    }

    public enum TypeSports
    {
        NotSelected,
        Basketball,
        Football,
        Rugby,
        /// <summary>
        /// NbSports comes after the real entries, so its value, 4, equals the count of entries
        /// before it, NotSelected included.
        /// </summary>
        NbSports
    }
}
