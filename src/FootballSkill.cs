/*
 * Gives a football player two skills: a passive auto-aim and an active catch. While carrying the
 * ball, the passive picks the teammate whose projection lies closest to screen center inside a
 * resolution-scaled box. That teammate must be in front of the camera, within shooting distance
 * and in clear line of sight from the free-look camera. The passive writes the choice to
 * targetAim, to useTargetToAim and to the in-game indicator. The active skill needs the player to
 * be without the ball. It enables a catch collider for one second, ending early once the ball is
 * caught, and is announced to all clients by RPC. Use runs both parts only on the owning client.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class FootballSkill : PlayerSkill
{
    private PlayerManager   player;
    private SportsMan       sportsMan;
    private SkillCollider   skillCollider;

    private GameObject      go;

    public SportsMan        allyToThrow;

    private  SoundPlayer soundPlayer;

    /// <summary>
    /// Half-width and half-height in pixels of the aim box at the 1920x1080 reference resolution;
    /// Passif scales them to the real screen.
    /// </summary>
    private Vector3         screenBounds = new Vector3(100.0f, 100.0f, 0.0f);
    private Vector3         screenDefaultSize = new Vector3(1920, 1080, 0);

    private Camera          cameraMain;

    void Awake()
    {
        canUseSkill = true;
        activCooldown = false;
        player = GetComponent<PlayerManager>();
        sportsMan = GetComponent<SportsMan>();
        cameraMain = NetworkGameManager.sInstance.MainCam;

        timeActif = 1.0f;

        cooldown = 20.0f;
        cooldownActif = cooldown;

        player.typeSport = PlayerManager.TypeSports.Football;
        player.actifSkill = PlayerManager.ActifSkills.CatchBall;
        player.passifSkill = PlayerManager.PassifSkills.PowerPass;

        // The catch collider hangs under the player's center. Both the GameObject and its collider
        // are turned off until UseActif turns them on.
        go = Instantiate(sportsMan.footballColliderPrefabs, sportsMan.playerCenter.transform);
        skillCollider = go.GetComponent<SkillCollider>();
        skillCollider.sportsMan = sportsMan;
        skillCollider.SetActif(false);

        go.SetActive(false);

        soundPlayer = GetComponent<SoundPlayer>();
    }

    void Passif()
    {
        // Without the ball there is nothing to pass, so the target, the UI indicator and
        // useTargetToAim are all cleared.
        if(sportsMan.ballChild == null)
        {
            allyToThrow = null;
            if(InGameUIManager.sInstance != null)
            {
                InGameUIManager.sInstance.footballIndicator.sportsMan = null;
            }
            
            sportsMan.useTargetToAim = allyToThrow != null;
            return;
        }

        List<SportsMan> allies = new List<SportsMan>();

        foreach(GamePlayer item in NetworkGameManager.sInstance.playerList)
        {
            if(item.sportsMan != null)
            {
                // Allies are every other player with a spawned SportsMan whose team id matches
                // this player's team id.
                if(sportsMan.gamePlayer != item && item.team.idTeam == sportsMan.gamePlayer.team.idTeam)
                {
                    allies.Add(item.sportsMan);
                }
            }
        }
        // distance holds the smallest squared screen offset found so far, so the closest-to-center
        // ally wins.
        float distance = float.MaxValue;
        allyToThrow = null;

        foreach(SportsMan ally in allies)
        {
            // Scaling example: on a 3840x2160 screen the ratio is (2, 2), so the box grows to
            // 200x200 pixels on each side of center.
            Vector3 screenSize = new Vector3(Screen.width / screenDefaultSize.x, Screen.height / screenDefaultSize.y, 0);
            Vector3 screenBoundsWithRatio = new Vector3(screenBounds.x * screenSize.x, screenBounds.y * screenSize.y, 0);

            Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            // WorldToScreenPoint gives pixel x and y and a depth z; subtracting screenCenter makes
            // x and y offsets from the middle of the screen.
            Vector3 pos = cameraMain.WorldToScreenPoint(ally.playerCenter.transform.position);
            {
                pos -= screenCenter;
            }

            // A positive z means the ally is in front of the camera; x and y must both lie inside
            // the scaled box.
            if (pos.z > 0 && Mathf.Abs(pos.x) < screenBoundsWithRatio.x && Mathf.Abs(pos.y) < screenBoundsWithRatio.y)
            {   
                // z is zeroed so that sqrMagnitude measures only the on-screen offset.
                pos.z = 0;
                if (pos.sqrMagnitude < screenBoundsWithRatio.sqrMagnitude)
                {
                    Vector3 dir = ally.playerCenter.transform.position - sportsMan.vcamFreeLook.transform.position;
                    // The ray runs from the free-look camera to the ally over exactly their
                    // distance, so only objects between them are hit.
                    RaycastHit[] hits = Physics.RaycastAll(sportsMan.vcamFreeLook.transform.position, dir.normalized, dir.magnitude);

                    // Example: allies at offsets (30, 40) and (60, 0) have squared offsets of 2500
                    // and 3600, so the first is kept if both are visible and closer than
                    // distanceShoot.
                    if (RaycastValid(hits, ally) && pos.sqrMagnitude < distance && dir.magnitude < sportsMan.distanceShoot)
                    {
                        allyToThrow = ally;
                        distance = pos.sqrMagnitude;
                    }
                }
            }
        }

        // Unity's bool conversion on a component is false for null, so targetAim moves only when
        // an ally was chosen.
        if (allyToThrow)
        {
            sportsMan.targetAim.transform.position = allyToThrow.playerCenter.transform.position;
        }

        if (InGameUIManager.sInstance != null)
        {
            InGameUIManager.sInstance.footballIndicator.sportsMan = allyToThrow;
        }

        sportsMan.useTargetToAim = allyToThrow != null;
        return;
    }

    void Actif()
    {
        if (InputManager.YButton())
        {
            if(isValid())
            {
                UseActif();
                // The skill starts locally first and is then announced to every client.
                sportsMan.photonView.RPC("CmdUseSkill", RpcTarget.All);
            }
        }

        if (player.activSkill)
        {
            timeActifCur -= Time.deltaTime;

            // A non-null ballChild means the catch succeeded, which ends the skill before its one
            // second runs out.
            if (timeActifCur <= 0.0f || sportsMan.ballChild != null)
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

    /// <summary>
    /// RaycastAll results are not sorted by distance, so they are sorted here: the first hit that is
    /// not the thrower decides.
    /// </summary>
    bool RaycastValid(RaycastHit[] _hits, SportsMan _ally)
    {
        // With no hits nothing blocks the ray, so the ally counts as visible.
        if (_hits.Length == 0) 
            return true;
        System.Array.Sort(_hits, (a, b) => a.distance.CompareTo(b.distance));

        foreach (RaycastHit hit in _hits)
        {
            // The nearest hit that is neither the thrower nor the ally blocks the line of sight.
            if (hit.collider.gameObject != sportsMan.gameObject && hit.collider.gameObject != _ally.gameObject)
            {
                return false;
            }
            if (hit.collider.gameObject == _ally.gameObject)
            {
                return true;
            }
        }
        // If the hits hold only the thrower and never reach the ally, the ally is treated as not
        // visible.
        return false;
    }

    public override bool isValid()
    {
        // This is the reverse of the basketball rule: the catch can start only while not holding
        // the ball.
        return sportsMan.ballChild == null && canUseSkill;

    }

    public override void Use()
    {
        if (sportsMan.photonView.IsMine)
        {
            Passif();
            Actif();
        }
    }

    public override void UseActif()
    {
        if (!player.activSkill)
        {
            go.SetActive(true);
            skillCollider.SetActif(true);
            player.activSkill = true;
            soundPlayer.StartUltFootBall();
            timeActifCur = timeActif;
        }
    }

    public override void StopActif()
    {
        if (player.activSkill)
        {
            // Zeroing the timer also covers the early stop on a catch, leaving no time left over.
            timeActifCur = 0.0f;
            player.activSkill = false;
            activCooldown = true;
            canUseSkill = false;

            go.SetActive(false);
            skillCollider.SetActif(false);
        }
    }
}
