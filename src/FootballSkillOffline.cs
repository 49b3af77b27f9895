/*
 * Tutorial version of the football skill, aiming at and catching from a single AI agent instead of
 * the networked team list. Passif looks up that agent through TutorialsManager the first time it
 * exists. It aims at the agent only while Bounce has a catcher and the AIManager's tutorial state
 * is not DISABLE, and then with the same screen box and raycast checks as the online version. The
 * catch is a SphereCollider on PlayerTuto that is enabled for one second, ending early when Bounce
 * names this player as the catcher. There is no networking.
 */
using UnityEngine;
using Photon.Pun;

public class FootballSkillOffline : PlayerSkill
{
    private PlayerManager player;
    private PlayerTuto playerTuto;
    private Bounce bounce;
    public AiAgent allyToThrow;
    private SoundPlayer soundPlayer;

    /// <summary>
    /// Same aim box as the online skill: 100 pixels each way at a 1920x1080 reference.
    /// </summary>
    private Vector3 screenBounds = new Vector3(100.0f, 100.0f, 0.0f);
    private Vector3 screenDefaultSize = new Vector3(1920, 1080, 0);

    public Camera cameraMain;

    public AiAgent ai;

    public AIManager aiManager;
    private TutorialsManager tutorialsManager;

    private SphereCollider sphereCollider;

    #region Visual

    private GameObject FXActif;

    #endregion

    void Awake()
    {
        player = GetComponent<PlayerManager>();
        playerTuto = GetComponent<PlayerTuto>();
        bounce = FindObjectOfType<Bounce>();

        player.typeSport = PlayerManager.TypeSports.Football;

        timeActif = 1.0f;

        cooldown = 20.0f;
        cooldownActif = cooldown;

        player.typeSport = PlayerManager.TypeSports.Football;
        player.actifSkill = PlayerManager.ActifSkills.CatchBall;
        player.passifSkill = PlayerManager.PassifSkills.PowerPass;

        cameraMain = Camera.main;
        soundPlayer = GetComponent<SoundPlayer>();

        tutorialsManager = FindObjectOfType<TutorialsManager>();
        aiManager = FindObjectOfType<AIManager>();

        // The catch sphere lives on PlayerTuto and stays disabled until UseActif, so no catch is
        // possible outside the active phase.
        sphereCollider = playerTuto.GetComponent<SphereCollider>();
        sphereCollider.enabled = false;

        FXActif = Instantiate(playerTuto.prefabsFootballer, transform);
        // The effect is a child of the player, offset from the tutorial player's center, and stays
        // hidden until the skill starts.
        FXActif.transform.localPosition = playerTuto.playerCenter.localPosition + new Vector3(-4.8f, -3.5f, 9.9f);
        FXActif.SetActive(false);
    }

    void Passif()
    {
        // The tutorial AI may not exist yet when Awake runs, so its AiAgent is looked up here
        // until it is found.
        if(ai == null && tutorialsManager.IAtuto != null)
        {
            ai = tutorialsManager.IAtuto.GetComponent<AiAgent>();
        }

        if(ai == null)
        {
            playerTuto.useTarget = false;
            return;
        }

        // Aiming stays off while Bounce reports no catcher or while the tutorial AI is disabled.
        if (bounce.playerCatcher == null || aiManager.stateAI == AIManager.StateAITuto.DISABLE)
        {
            allyToThrow = null;
            playerTuto.useTarget = false;
            return;
        }

        allyToThrow = null;
        Vector3 screenSize = new Vector3(Screen.width / screenDefaultSize.x, Screen.height / screenDefaultSize.y, 0);
        Vector3 screenBoundsWithRatio = new Vector3(screenBounds.x * screenSize.x, screenBounds.y * screenSize.y, 0);

        Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Vector3 pos = cameraMain.WorldToScreenPoint(ai.center.transform.position);
        {
            pos -= screenCenter;
        }

        // The check is the same as the online one: in front of the camera (z > 0) and inside the
        // scaled box around the screen center.
        if (pos.z > 0 && Mathf.Abs(pos.x) < screenBoundsWithRatio.x && Mathf.Abs(pos.y) < screenBoundsWithRatio.y)
        {
            pos.z = 0;
            if (pos.sqrMagnitude < screenBoundsWithRatio.sqrMagnitude)
            {
                Vector3 dir = ai.center.transform.position - playerTuto.vcamFreeLook.transform.position;
                RaycastHit[] hits = Physics.RaycastAll(playerTuto.vcamFreeLook.transform.position, dir.normalized, dir.magnitude);

                // With one possible target there is no closest-offset comparison, only line of
                // sight and distanceShoot.
                if (RaycastValid(hits, ai) && dir.magnitude < playerTuto.distanceShoot)
                {
                    allyToThrow = ai;
                }
            }
        }

        if (allyToThrow)
        {
            playerTuto.targetAim.transform.position = ai.center.transform.position;
        }

        playerTuto.useTarget = allyToThrow != null;
    }

    /// <summary>
    /// The rule is the same as the online version: the nearest blocking hit fails the check, and
    /// reaching the AI agent first passes.
    /// </summary>
    bool RaycastValid(RaycastHit[] _hits, AiAgent _ally)
    {
        if (_hits.Length == 0)
            return true;
        // RaycastAll leaves its hits unsorted; the nearest one that is not the thrower decides.
        System.Array.Sort(_hits, (a, b) => a.distance.CompareTo(b.distance));

        foreach (RaycastHit hit in _hits)
        {
            if (hit.collider.gameObject != playerTuto.gameObject && hit.collider.gameObject != _ally.gameObject)
            {
                return false;
            }
            if (hit.collider.gameObject == _ally.gameObject)
            {
                return true;
            }
        }
        return false;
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

            // The skill stops early once Bounce records this player as the catcher, meaning the
            // catch succeeded.
            if (timeActifCur <= 0.0f || bounce.playerCatcher == playerTuto.gameObject)
            {
                StopActif();
            }
        }

        if (!canUseSkill && activCooldown)
        {
            CooldownSkill();
        }
    }


    public override bool isValid()
    {
        // The catch can start only while the tutorial player does not hold the ball.
        return !bounce.CheckIfPlayerHasBall(playerTuto.gameObject) && canUseSkill;
    }

    public override void Use()
    {
        Passif();
        Actif();
    }

    public override void UseActif()
    {
        if (!player.activSkill)
        {
            FXActif.SetActive(true);
            // The sphere is turned on together with the effect, so catching is possible only
            // during the active phase.
            sphereCollider.enabled = true;
            player.activSkill = true;
            soundPlayer.StartUltFootBall();
            timeActifCur = timeActif;
        }
    }

    public override void StopActif()
    {
        if (player.activSkill)
        {
            FXActif.SetActive(false);
            timeActifCur = 0.0f;
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;
            sphereCollider.enabled = false;
        }
    }

    void OnDestroy()
    {
        // The sphere belongs to PlayerTuto and outlives this component, so it is switched off here
        // rather than left catching.
        sphereCollider.enabled = false;
    }
}
