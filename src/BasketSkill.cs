/*
 * Gives a basketball player a passive higher jump and an active skill that makes the player
 * invulnerable for two seconds, usable only while carrying the ball, followed by a twenty-second
 * cooldown. Each call to Use does nothing unless this client owns the player's PhotonView. Passif
 * sets the jump speed, and Actif reads the Y button, starts the skill locally and then announces
 * it by RPC. Actif also counts the active time down, stops the skill with a second RPC, and lets
 * the cooldown inherited from PlayerSkill run. The running state lives on PlayerManager
 * (activSkill, state), where other code can read it.
 */
using UnityEngine;
using Photon.Pun;

public class BasketSkill : PlayerSkill
{
    private PlayerManager player;
    private SportsMan sportsMan;

    private SoundPlayer soundPlayer;

    #region Visual

    private GameObject FXActif;

    #endregion

    void Awake()
    {
        canUseSkill = true;
        activCooldown = false;
        player = GetComponent<PlayerManager>();
        sportsMan = GetComponent<SportsMan>();

        timeActif = 2.0f;

        cooldown = 20.0f;
        cooldownActif = cooldown;

        player.typeSport = PlayerManager.TypeSports.Basketball;
        player.actifSkill = PlayerManager.ActifSkills.DodgeTackle;
        player.passifSkill = PlayerManager.PassifSkills.JumpHigher;

        soundPlayer = GetComponent<SoundPlayer>();

        // The effect is parented to the player so it follows them, and it stays hidden until
        // UseActif turns it on.
        FXActif = Instantiate(sportsMan.prefabsBasketballPlayer, transform);
        FXActif.transform.localPosition = sportsMan.playerCenter.localPosition + new Vector3(0, -1.1f, -0.1f);
        FXActif.SetActive(false);
    }

    void Passif()
    {
        player.jumpSpeed = 10.0f;
    }

    void Actif()
    {
        if (InputManager.YButton())
        {
            if (isValid())
            {
                UseActif();
                // The local state changes first; the RPC then goes to every client, this one
                // included.
                sportsMan.photonView.RPC("CmdUseSkill", RpcTarget.All);
            }
        }

        if (player.activSkill)
        {
            timeActifCur -= Time.deltaTime;

            // With timeActif at 2.0 and a 60 fps frame time of about 0.0167 s, this branch is
            // reached after roughly 120 calls.
            if(timeActifCur <= 0.0f)
            {
                StopActif();
                sportsMan.photonView.RPC("CmdStopSkill", RpcTarget.All);
            }
        }

        // activCooldown becomes true only in StopActif, so the cooldown starts counting only after
        // an active phase has ended.
        if (!canUseSkill && activCooldown)
        {
            CooldownSkill();
        }
    }

    public override void Use()
    {
        if(sportsMan.photonView.IsMine)
        {
            Passif();
            Actif();
        }
    }

    public override void UseActif()
    {
        if(!player.activSkill)
        {
            FXActif.SetActive(true);
            player.state = PlayerManager.State.Invulnerable;
            player.activSkill = true;
            soundPlayer.StartUltBasket();
            timeActifCur = timeActif;
        }
    }

    public override bool isValid()
    {
        // A non-null ballChild means the player holds the ball, so the skill can start only while
        // carrying it.
        return sportsMan.ballChild != null && canUseSkill;
    }

    public override void StopActif()
    {
        // The guard makes a repeated StopActif do nothing, so the cooldown flags are set only once
        // per use.
        if (player.activSkill)
        {
            FXActif.SetActive(false);
            player.state = PlayerManager.State.None;
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;
        }
    }
}
