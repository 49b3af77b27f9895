/*
 * Marks this object's PlayerManager as basketball on Awake, adds a BasketSkillOffline component
 * and calls its Use every frame.
 */
using UnityEngine;

public class BasketballPlayer_Offline : MonoBehaviour
{
    private BasketSkillOffline skill;

    void Awake()
    {
        GetComponent<PlayerManager>().typeSport = PlayerManager.TypeSports.Basketball;
        gameObject.AddComponent<BasketSkillOffline>();
        skill = GetComponent<BasketSkillOffline>();
    }

    void Update()
    {
        skill.Use();
    }
}
