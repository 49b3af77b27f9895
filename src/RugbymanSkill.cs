/*
 * Gives a rugby player an active dash-tackle and an empty passive. With the player grounded,
 * moving forward faster than 5, without the ball and off cooldown, the Y button starts a 0.8 s
 * dash at 20 along the facing direction. During the dash the player is invulnerable, the tackle
 * flags are raised and a shield effect is shown. Start and stop are announced to all clients by
 * RPC. While the tackle flag is on, the owner's trigger contacts with standing enemy players ask
 * the master client to tackle them.
 */
using Photon.Pun;
using UnityEngine;

public class RugbymanSkill : PlayerSkill
{
    private PlayerManager       player;
    private CharacterController controller;
    private SportsMan           sportsMan;
    private GameObject          shield;

    private SoundPlayer         soundPlayer;

    void Awake()
    {
        canUseSkill = true;
        activCooldown = false;
        player = GetComponent<PlayerManager>();
        sportsMan = GetComponent<SportsMan>();
        controller = GetComponent<CharacterController>();

        cooldown = 20.0f;
        cooldownActif = cooldown;
        timeActif = 0.8f;
        player.typeSport = PlayerManager.TypeSports.Rugby;
        player.actifSkill = PlayerManager.ActifSkills.RushAndTackle;
        player.passifSkill = PlayerManager.PassifSkills.LongerTackle;

        shield = Instantiate(sportsMan.speedShield, transform);
        // The shield is a child of the player, offset from its center, and stays hidden until the
        // dash starts.
        shield.transform.localPosition = sportsMan.playerCenter.localPosition + new Vector3(-0.6f, 0.5f, 1.45f);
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
            if(isValid())
            {
                UseActif();
                sportsMan.photonView.RPC("CmdUseSkill", RpcTarget.All);
            }
        }

        if (player.activSkill)
        {
            timeActifCur -= Time.deltaTime;
            if (timeActifCur <= 0.0f)
            {
                StopActif();
                sportsMan.photonView.RPC("CmdStopSkill", RpcTarget.All);
            }
        }

        if (!canUseSkill && activCooldown)
        {
            CooldownSkill();
        }
    }

    public override void Use()
    {
        if (sportsMan.photonView.IsMine)
        {
            Passif();
            Actif();
        }
    }
    
    public override bool isValid()
    {
        // All four conditions must hold: off cooldown, on the ground, not carrying the ball and
        // running forward faster than 5.
        return canUseSkill && controller.isGrounded && sportsMan.ballChild == null && sportsMan.forwardVelocity > 5.0f;
    }

    public override void UseActif()
    {
        if(!player.activSkill)
        {
            player.state = PlayerManager.State.Invulnerable;
            // The dash follows the player's current forward direction, with 20.0f and the 0.8 s
            // active time passed to SportsMan.
            sportsMan.SetDashDirection(transform.forward, 20.0f, timeActif);
            sportsMan.tackleRugbyman = true;
            // sportsMan.tackle is what OnTriggerEnter checks, so hits count as tackles only during
            // the dash.
            sportsMan.tackle = true;
            player.activSkill = true;
            soundPlayer.StartUltRugby();
            timeActifCur = timeActif;
            shield.SetActive(true);
        }
    }

    public override void StopActif()
    {
        if(player.activSkill)
        {
            player.state = PlayerManager.State.None;
            sportsMan.tackle = false;
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;
            shield.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the owner judges contacts, so each collision sends at most one tackle request
        // rather than one from every client.
        if (!sportsMan.photonView.IsMine)
            return;

        if (other.gameObject.GetComponent<SportsMan>() != null)
        {
            SportsMan otherSportsMan = other.gameObject.GetComponent<SportsMan>();
            
            if(otherSportsMan == this)
            {
                return;
            }

            if(otherSportsMan != null && otherSportsMan.teamId != sportsMan.teamId)
            {
                // Players who are dodging or already stunned are ignored.
                if (otherSportsMan.isDodging || otherSportsMan.stunned)
                {
                    return;
                }

                // Only targets in State.None can be tackled, so a basketball player in their
                // Invulnerable phase, or another dashing rugby player, is skipped.
                if (sportsMan.tackle && otherSportsMan.playermanager.state == PlayerManager.State.None)
                {
                    // The target's PhotonView receives the request on the master client, with the
                    // attacker's ViewID passed along.
                    otherSportsMan.photonView.RPC("CmdTacklePlayer", RpcTarget.MasterClient, sportsMan.photonView.ViewID);
                }
            }
        }
    }

    void OnDestroy()
    {
        // The shield is destroyed with this component, so removing the skill alone leaves no
        // orphaned effect on the player.
        Destroy(shield);
    }
}
