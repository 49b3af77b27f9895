/*
 * Tutorial version of the rugby dash-tackle, with the same timings and conditions but no
 * networking or collision handling here. Ground state, forward speed, dashing and tackling all go
 * through PlayerTuto, and ball possession through a Bounce found in the scene. StopActif clears
 * both the tackle and the tackleRugbyman flag when the dash ends.
 */
using UnityEngine;
using Photon.Pun;

public class RugbymanSkillOffline : PlayerSkill
{
    private PlayerManager       player;
    private PlayerTuto          playerTuto;
    private SoundPlayer         soundPlayer;
    private Bounce              bounce;
    private GameObject          shield;

    void Awake()
    {
        player = GetComponent<PlayerManager>();
        playerTuto = GetComponent<PlayerTuto>();

        player.typeSport = PlayerManager.TypeSports.Rugby;

        canUseSkill = true;
        activCooldown = false;
        cooldown = 20.0f;
        cooldownActif = cooldown;
        timeActif = 0.8f;
        // One Bounce must exist in the scene when Awake runs, since isValid queries it on every Y
        // press.
        bounce = FindObjectOfType<Bounce>();

        player.typeSport = PlayerManager.TypeSports.Rugby;
        player.actifSkill = PlayerManager.ActifSkills.RushAndTackle;
        player.passifSkill = PlayerManager.PassifSkills.LongerTackle;

        // The shield uses the tutorial player's rugby prefab and the same offset as the online
        // skill, and stays hidden until a dash.
        shield = Instantiate(playerTuto.prefabsRugbyMan, transform);
        shield.transform.localPosition = playerTuto.playerCenter.localPosition + new Vector3(-0.6f, 0.5f, 1.45f);
        shield.SetActive(false);

        soundPlayer = GetComponent<SoundPlayer>();
    }

    void Passif()
    {
    }

    void Actif()
    {
        if (InputManager.YButton())
        {
            if (isValid())
            {
                UseActif();
            }
        }

        if (player.activSkill)
        {
            timeActifCur -= Time.deltaTime;
            if (timeActifCur <= 0.0f)
            {
                StopActif();
            }
        }

        if (!canUseSkill && activCooldown)
        {
            CooldownSkill();
        }
    }

    public override void Use()
    {
        Passif();
        Actif();
    }

    public override bool isValid()
    {
        // The rules match the online skill, with the ground and speed values taken from PlayerTuto
        // and the ball check from Bounce.
        return canUseSkill && playerTuto.controller.isGrounded && !bounce.CheckIfPlayerHasBall(playerTuto.gameObject) && playerTuto.forwardVelocity > 5.0f;
    }

    public override void UseActif()
    {
        if (!player.activSkill)
        {
            player.state = PlayerManager.State.Invulnerable;
            // The dash goes along the player's facing with 20.0f and the 0.8 s active time passed
            // to PlayerTuto.
            playerTuto.SetDashDirection(transform.forward, 20.0f, timeActif);
            playerTuto.tackleRugbyman = true;
            playerTuto.SetTackle(true);
            player.activSkill = true;
            soundPlayer.StartUltRugby();
            timeActifCur = timeActif;
            shield.SetActive(true);
        }
    }

    public override void StopActif()
    {
        if (player.activSkill)
        {
            player.state = PlayerManager.State.None;
            // Both tackle flags are cleared so the tutorial player leaves tackle mode when the
            // dash ends.
            playerTuto.tackleRugbyman = false;
            playerTuto.SetTackle(false);
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;
            shield.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // The shield is a separate child object, so it is destroyed explicitly along with this
        // component.
        Destroy(shield);
    }
}
