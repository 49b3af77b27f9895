/*
 * Marks this object's PlayerManager as football on Awake, adds a FootballSkillOffline component
 * and calls its Use every frame.
 */
using UnityEngine;

public class FootballPlayer_Offline : MonoBehaviour
{
    private FootballSkillOffline skill;

    void Awake()
    {
        GetComponent<PlayerManager>().typeSport = PlayerManager.TypeSports.Football;
        gameObject.AddComponent<FootballSkillOffline>();
        skill = GetComponent<FootballSkillOffline>();
    }

    void Update()
    {
        skill.Use();
    }
}
