/*
 * Base component for the sport skills. It holds the active-phase timer and cooldown fields, and
 * the virtual hooks that each sport overrides. Subclasses set canUseSkill to false and
 * activCooldown to true when an active phase ends, and then call CooldownSkill on each pass.
 * CooldownSkill subtracts frame time until the cooldown runs out, makes the skill usable again and
 * plays a ready sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSkill : MonoBehaviour
{
    public bool             activCooldown;
    public bool             canUseSkill = true;

    public float            cooldown;
    public float            cooldownActif;
    public float            timeActifCur;
    public float            timeActif;

    SoundPlayer             soundPlayer;

    void Start()
    {
        soundPlayer = GetComponent<SoundPlayer>();
    }
    public virtual void CooldownSkill()
    {
        if(!canUseSkill)
        {
            // Example: with cooldown 20, after about 20 s of calls cooldownActif reaches 0 or
            // below, and the branch below fires.
            cooldownActif -= Time.deltaTime;
            if (cooldownActif <= 0.0f)
            {
                // The countdown is reset to the full cooldown, so the next use starts a fresh 20 s
                // wait.
                cooldownActif = cooldown;
                canUseSkill = true;
                activCooldown = false;
                // Only when the scene count is 4 or 5 and no SoundPlayer was found on this object
                // does the code borrow the local player's SoundPlayer.
                if(SceneManager.sceneCount == 4 || SceneManager.sceneCount == 5)
                {
                    if(soundPlayer == null)
                    {
                        soundPlayer = NetworkGameManager.sInstance.localGamePlayer.sportsMan.GetComponent<SoundPlayer>();
                    }
                }
                soundPlayer.StartReadyForUlt();
            }
        }

    }

    public virtual void Use()
    {

    }

    public virtual void UseActif()
    {

    }

    public virtual void StopActif()
    {

    }

    public virtual bool isValid()
    {
        // By default a skill is always allowed; subclasses add their own conditions.
        return true;
    }
}
