/*
 * Switches a catch collider on and off, remembering the wanted state so that a SetActif call made
 * before Start still takes effect; FootballSkill calls it from its Awake.
 */
using UnityEngine;

public class SkillCollider : MonoBehaviour
{
    public SportsMan            sportsMan;
    private Collider            coll;

    private bool                isActif;
    void Start()
    {
        coll = GetComponent<Collider>();
        // Applies any state set by SetActif before the collider reference existed.
        coll.enabled = isActif;
    }

    public void SetActif(bool _actif)
    {
        isActif = _actif;
        // Before Start, coll is null, so only the flag is stored.
        if (coll != null)
        {
            coll.enabled = isActif;
        }
    }
}
