/*
 * Marks this object's PlayerManager as rugby on Awake, adds a RugbymanSkillOffline component and
 * calls its Use every frame.
 */
using UnityEngine;

public class RugbymanPlayer_Offline : MonoBehaviour
{
    private RugbymanSkillOffline skill;

    void Awake()
    {
        GetComponent<PlayerManager>().typeSport = PlayerManager.TypeSports.Rugby;
        gameObject.AddComponent<RugbymanSkillOffline>();
        skill = GetComponent<RugbymanSkillOffline>();
    }

    void Update()
    {
        skill.Use();
    }
}
