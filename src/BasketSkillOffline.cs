/*
 * Tutorial version of the basketball skill, with the same timings and effects but no networking.
 * Use has no ownership check and sends no RPCs. Ball possession is asked of a Bounce found in the
 * scene, and the effect prefab and anchor come from PlayerTuto instead of SportsMan. Awake does
 * not set canUseSkill or activCooldown, so they keep the base-class start values: true and false.
 */
using UnityEngine;
using Photon.Pun;

public class BasketSkillOffline : PlayerSkill
{
    private PlayerManager player;
    private PlayerTuto playerTuto;
    private Bounce bounce;
    private SoundPlayer soundPlayer;

    #region Visual

    private GameObject FXActif;

    #endregion

    void Awake()
    {
        player = GetComponent<PlayerManager>();
        playerTuto = GetComponent<PlayerTuto>();
        // Only one lookup is made here, so a Bounce must already exist in the scene when this
        // Awake runs; isValid dereferences it on every Y press.
        bounce = FindObjectOfType<Bounce>();

        player.typeSport = PlayerManager.TypeSports.Basketball;


        timeActif = 2.0f;

        cooldown = 20.0f;
        cooldownActif = cooldown;

        player.typeSport = PlayerManager.TypeSports.Basketball;
        player.actifSkill = PlayerManager.ActifSkills.DodgeTackle;
        player.passifSkill = PlayerManager.PassifSkills.JumpHigher;
        soundPlayer = GetComponent<SoundPlayer>();


        // The effect is a child of the player, placed relative to the tutorial player's center and
        // hidden until the skill starts.
        FXActif = Instantiate(playerTuto.prefabsBasketballPlayer, transform);
        FXActif.transform.localPosition = playerTuto.playerCenter.localPosition + new Vector3(0, -1.1f, -0.1f);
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
            }
        }

        if (player.activSkill)
        {
            // The active phase lasts exactly timeActif (2 s); unlike the football skill, nothing
            // else ends it early.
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
        // The skill may start only while Bounce reports that the tutorial player holds the ball
        // and the cooldown has finished.
        return bounce.CheckIfPlayerHasBall(playerTuto.gameObject) && canUseSkill;
    }

    public override void UseActif()
    {
        if (!player.activSkill)
        {
            FXActif.SetActive(true);
            player.state = PlayerManager.State.Invulnerable;
            player.activSkill = true;
            soundPlayer.StartUltBasket();
            timeActifCur = timeActif;
        }
    }

    public override void StopActif()
    {
        if (player.activSkill)
        {
            // The player is set back to State.None, which ends the invulnerability granted in
            // UseActif.
            FXActif.SetActive(false);
            player.state = PlayerManager.State.None;
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;
        }
    }
}
