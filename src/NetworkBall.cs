/*
 * Keeps one ball shared over Photon and tracks who holds it, which team owns it and how long it
 * has been held. A client touching the ball with its own player asks the master client for the
 * catch. The master checks the request again and broadcasts it, so every client applies the
 * catcher through SportsMan.SetSportManCatcher. While a player holds the ball, Update pins it to
 * the player, runs the hold countdown and, for a boosted local holder, draws a predicted shot arc.
 * When the countdown runs out, the master broadcasts a discharge that clears the team, drops the
 * ball and resets the bases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.Events;

public class NetworkBall : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// True while a player holds the ball; EquipBall sets it, and ReleaseBall, UnequipBall and
    /// RpcResetBall clear it.
    /// </summary>
    public bool catchBall = false;
    public SportsMan playerCatcher = null;
    /// <summary>
    /// Set to the player when they catch and kept after release, so IsCatcherValid refuses that
    /// player until OnCollisionEnter or RpcResetBall clears it.
    /// </summary>
    public GameObject lastplayerCatcher = null;
    /// <summary>
    /// EquipBall refills the hold timer only when the new catcher differs from this player, so a
    /// player who catches their own shot keeps the remaining time.
    /// </summary>
    public SportsMan lastShooter = null;

    /// <summary>
    /// -1 means no team owns the ball; NetworkBase only scores a ball whose id is not -1.
    /// </summary>
    public int idTeam = -1;

    /// <summary>
    /// Invoked with the catcher's team when ownership moves to another team, and with null when it
    /// is cleared; bases listen to it.
    /// </summary>
    public TeamEvent HandleOnTeamChanged = new TeamEvent();

    public Rigidbody rb = null;

    public Transform target = null;

    public bool debugPath = false;

    /// <summary>
    /// Both shot paths in GetVelocityShot scale to this, so every aimed shot leaves at 23 units per
    /// second.
    /// </summary>
    private float speedBall = 23f;

    /// <summary>
    /// False for 0.3 s after a respawn; the body-touch path and CmdCatchBall check it.
    /// </summary>
    private bool canBeCatch = true;

    public Collider triggerCollider = null;
    public Collider physicCollider = null;

    public float timeOnPlayerMax = 10f;
    /// <summary>
    /// Counts down in Update while the ball is held; GetTimerCatchFactor divides it by
    /// timeOnPlayerMax.
    /// </summary>
    private float timerOnPlayer = 10f;

    public GameObject impactTrajectory = null;

    public LineRenderer line = null;

    // Sound
    private SoundTime soundTime = null;

    /// <summary>
    /// Sorts the ball's colliders by isTrigger; if there are several of one kind, the last one
    /// found is kept.
    /// </summary>
    private void Start()
    {
        // Initialize colliders
        Collider[] colliders = GetComponents<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].isTrigger)
            {
                triggerCollider = colliders[i];
            }
            else
            {
                physicCollider = colliders[i];
            }
        }

        rb = GetComponent<Rigidbody>();

        // Only the first ball to start registers itself, and NetworkBase polls this field to
        // subscribe to team changes.
        if (NetworkGameManager.sInstance.ball == null)
        {
            NetworkGameManager.sInstance.ball = gameObject;
        }

        // Sound
        if (NetworkGameManager.sInstance.soundPlayer != null)
        {
            NetworkGameManager.sInstance.soundPlayer.StartSpawnBall();
        }
        soundTime = FindObjectOfType<SoundTime>();

        //InitBallTrajectory
        impactTrajectory.SetActive(false);
        // Unparented so the impact marker stays where DrawPath puts it instead of moving with the
        // ball.
        impactTrajectory.transform.parent = null;
        line.enabled = false;
    }

    private void Update()
    {
        if (playerCatcher != null)
        {
            if (catchBall) // Player catch a ball 
            {
                
                Vector3 _pos = playerCatcher.ballPositionOnPlayer.transform.position;
                // Holds the ball 0.25 below the player's hold point and zeroes its velocity each
                // frame, so physics cannot pull it away while it is held.
                gameObject.transform.position = new Vector3(_pos.x, _pos.y - 0.25f, _pos.z);
                gameObject.transform.forward = playerCatcher.transform.forward;
                rb.velocity = Vector3.zero;
            }
            
            // The arc preview is only drawn on the client that owns the boosted holder.
            if (playerCatcher.boosted && playerCatcher.photonView.IsMine) // Player boost
            {
                line.transform.position = transform.position;
                if (debugPath) DrawPath();
            }
            else // Player not boost
            {
                impactTrajectory.SetActive(false);
                line.enabled = false;
            }

            // Timer on player !
            timerOnPlayer -= Time.deltaTime;

            // Sound
            if (timerOnPlayer < 3.3f && timerOnPlayer > 3f)
            {
                // Called on every frame the countdown is between 3 and 3.3 seconds.
                soundTime.StartDechargeBall();
            }

            if (timerOnPlayer < 0f)
            {
                // Only the master acts on expiry; its CmdUnchargeBall broadcast refills the timer
                // on all clients, and until it arrives the timer goes on falling below zero.
                if (PhotonNetwork.IsMasterClient)
                {
                    BallTooLongOnPlayer();
                    // Sound
                    soundTime.SetBesoinDeToi3(true);
                }
            }
        }
        else // No player catch a ball
        {
            impactTrajectory.SetActive(false);
            line.enabled = false;
        }
    }

    /// <summary>
    /// Clears the holder's reference so the player does not keep pointing at a destroyed ball.
    /// </summary>
    private void OnDestroy()
    {
        if (catchBall)
        {
            if (playerCatcher != null)
            {
                playerCatcher.ballChild = null;
                catchBall = false;
                playerCatcher = null;
            }
        }
    }

    public void Fire(Vector3 _velocity)
    {
        rb.useGravity = true;
        rb.velocity = _velocity;
    }

    /// <summary>
    /// Solves an arc from the ball to the holder's aim target at speedBall and uses the flatter
    /// solution when one exists and the player aims with the target. Otherwise it tilts the camera
    /// forward up by 0.15: a forward of (0,0,1) becomes about (0, 3.41, 22.75). Requires
    /// playerCatcher to be set.
    /// </summary>
    public Vector3 GetVelocityShot()
    {
        Vector3 _result, _result1;
        int _solutions = Ballistic(this.transform.position, speedBall, playerCatcher.targetAim.transform.position, -Physics.gravity.y, out _result, out _result1);
        if (_solutions != 0 && playerCatcher.useTargetToAim == true)
        {
            return _result.normalized * speedBall;
        }
        else
        {
            // This is a bonus (normal) force that literally forces the ball to go up so it doesn't go straight, it is totally fake!
            Vector3 _arc = Vector3.up * 0.15f;

            return (playerCatcher.vcamFreeLook.transform.forward + _arc).normalized * speedBall;
        }
    }

    /// <summary>
    /// Uses the launch-angle formula tan θ = (v² ± √(v⁴ − g(g·x² + 2y·v²))) / (g·x), with x as the
    /// horizontal distance and y as the height difference. Example: v = 23, g = 9.81 and a level
    /// target 20 away give a root of about 491.3, so the angles are about 10.9° and 79.1°. Returns
    /// 0 and zero vectors when the target is out of reach.
    /// </summary>
    public int Ballistic(Vector3 proj_pos, float proj_speed, Vector3 target, float gravity, out Vector3 s0, out Vector3 s1)
    {
        if (!(proj_pos != target && proj_speed > 0f && gravity > 0f))
        {
            Debug.LogError("fts.solve_ballistic_arc called with invalid data");
        }

        s0 = Vector3.zero; // Solution 0
        s1 = Vector3.zero; // Solution 1

        // C# requires out variables be set

        Vector3 diff = target - proj_pos;
        Vector3 diff_xz = new Vector3(diff.x, 0f, diff.z);

        float groundDist = diff_xz.magnitude;

        float speed2 = proj_speed * proj_speed;
        float speed4 = proj_speed * proj_speed * proj_speed * proj_speed;
        float y = diff.y;
        float x = groundDist;
        float gx = gravity * x;

        float root = speed4 - gravity * (gravity * x * x + 2 * y * speed2);

        // No solution
        if (root < 0)
            return 0;

        root = Mathf.Sqrt(root);

        float low_ang = Mathf.Atan2(speed2 - root, gx);
        float high_ang = Mathf.Atan2(speed2 + root, gx);
        // The two angles match only when the root is zero, which is the single grazing solution at
        // the edge of range.
        int num_solutions = low_ang != high_ang ? 2 : 1;

        Vector3 groundDir = diff_xz.normalized;
        // s0 always takes the low, flatter angle; s1 is filled only when a second solution exists.
        s0 = groundDir * Mathf.Cos(low_ang) * proj_speed + Vector3.up * Mathf.Sin(low_ang) * proj_speed;
        if (num_solutions > 1)
            s1 = groundDir * Mathf.Cos(high_ang) * proj_speed + Vector3.up * Mathf.Sin(high_ang) * proj_speed;
        return num_solutions;
    }

    /// <summary>
    /// If the ball is taken from a different player, it is unequipped from that player before being
    /// equipped on the new one. The same player catching again changes nothing.
    /// </summary>
    public void CatchBall(SportsMan player)
    {
        if (catchBall)
        {
            if(player != playerCatcher)
            {
                UnequipBall();
                EquipBall(player);
            }
            else
            {
                Debug.Log("Player Already CatchBall");
            }
        }
        else
        {
            EquipBall(player);
        }
    }

    /// <summary>
    /// Steps the shot forward 30 times with a step of 1.5 × fixedDeltaTime, updating velocity
    /// before position. At a fixedDeltaTime of 0.02 each step is 0.03 s, covering 0.9 s. Each
    /// segment is raycast, and the path stops at the first Terrain hit.
    /// </summary>
    private void DrawPath()
    {
        // First line renderer point is the starting point
        // of the Rigidbody

        Vector3 _speed = GetVelocityShot();

        line.enabled = true;

        line.positionCount = 1;
        line.SetPosition(0, transform.position);

        Vector3 _position = transform.position;
        Vector3 _velocity = _speed;

        int _iterations = 30;
        float _step = 1.5f;

        for (int i = 1; i <= _iterations; i++)
        {
            _velocity += Physics.gravity * (_step) * Time.fixedDeltaTime;

            Vector3 _lastPosition = _position;

            _position += _velocity * (_step) * Time.fixedDeltaTime;

            RaycastHit _hit;
            if (TestRaycastTrajectory(_lastPosition, _position, out _hit))
            {
                line.positionCount++;
                line.SetPosition(line.positionCount - 1, _position);
            }
            else
            {
                impactTrajectory.SetActive(true);
                // The marker is lifted 0.01 along the surface normal and faces outward from the
                // hit surface.
                impactTrajectory.transform.position = _hit.point + _hit.normal * 0.01f;
                impactTrajectory.transform.forward = _hit.normal;

                line.positionCount++;
                line.SetPosition(line.positionCount - 1, _hit.point);
                return;
            }
        }
        // Reached only when no segment crossed Terrain, so no marker is shown.
        impactTrajectory.SetActive(false);
    }

    /// <summary>
    /// Returns true when the segment crosses no Terrain-layer collider, and false with the first
    /// Terrain hit in the array when it does; other layers are ignored.
    /// </summary>
    private bool TestRaycastTrajectory(Vector3 point1, Vector3 point2, out RaycastHit _hit)
    {
        Vector3 _dir = (point2 - point1);
        RaycastHit[] _hits = Physics.RaycastAll(point1, _dir.normalized, _dir.magnitude);

        if(_hits.Length == 0)
        {
            _hit = new RaycastHit();
            return true;
        }
        else
        {
            foreach(RaycastHit _h in _hits)
            {
                if (_h.collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                {
                    _hit = _h;
                    return false;
                }
                
            }
            _hit = new RaycastHit();
            return true;
        }
    }

    /// <summary>
    /// Requires playerCatcher to be set. The ball's solid collider then ignores the releasing
    /// player's CharacterController, so a fresh throw does not collide with its thrower. The
    /// "Xray-able" layer is turned back on in that player's camera.
    /// </summary>
    public void ReleaseBall()
    {
        this.transform.parent = null;
        catchBall = false;
        lastplayerCatcher = playerCatcher.gameObject;
        Physics.IgnoreCollision(physicCollider, lastplayerCatcher.GetComponent<CharacterController>(), true);
        playerCatcher.charCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
        playerCatcher = null;
        rb.freezeRotation = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        SportsMan _player = other.GetComponent<SportsMan>();
        if (_player)
        {
            // Only the client that owns the touching player sends the request, so one touch makes
            // one request to the master.
            if(_player.photonView.IsMine)
            {
                if(!catchBall && IsCatcherValid(_player) && canBeCatch)
                {
                    photonView.RPC("CmdCatchBall", RpcTarget.MasterClient, _player.photonView.ViewID);
                    return;
                }
            }
        }

        SkillCollider _skillCollider = other.GetComponent<SkillCollider>();
        if (_skillCollider)
        {
            _player = _skillCollider.sportsMan;
            if (_player)
            {
                if (_player.photonView.IsMine)
                {
                    // Skill colliders can only catch for football players, and this path does not
                    // check canBeCatch.
                    if (_player.playermanager.typeSport == PlayerManager.TypeSports.Football)
                    {
                        if (!catchBall && IsCatcherValid(_player))
                        {
                            photonView.RPC("CmdCatchBall", RpcTarget.MasterClient, _player.photonView.ViewID);
                        }
                    }
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The first solid contact with anything other than the last holder restores collision with
        // that holder.
        if (collision.gameObject != lastplayerCatcher && lastplayerCatcher != null)
        {
            Physics.IgnoreCollision(physicCollider, lastplayerCatcher.GetComponent<CharacterController>(), false);
            lastplayerCatcher = null;
        }
    }

    [PunRPC]
    void CmdCatchBall(int idPhoton)
    {
        PhotonView _view = PhotonView.Find(idPhoton);
        SportsMan _player = _view != null ? _view.gameObject.GetComponent<SportsMan>() : null;
        if (_player == null)
        {
            return;
        }

        // Requests for the same ball can come from several clients; only one that still passes
        // these checks on the master is broadcast to everyone.
        if (!catchBall && IsCatcherValid(_player) && canBeCatch)
        {
            Debug.Log("Command CatchBall");
            SportsMan.SetSportManCatcher(_player, this);
            photonView.RPC("RpcCatchBall", RpcTarget.All, idPhoton);
           
        }
        else
        {
            Debug.Log("Command CatchBall");
        }
    }

    [PunRPC]
    void RpcCatchBall(int idPhoton)
    {
        PhotonView _view = PhotonView.Find(idPhoton);
        SportsMan _player = _view != null ? _view.gameObject.GetComponent<SportsMan>() : null;
        if (_player == null)
        {
            return;
        }

        SportsMan.SetSportManCatcher(_player, this);
    }

    [PunRPC]
    public void CmdLoseBall()
    {
        // Quick verif, player can be already dead (stun) so we need to avoid errors !
        if (playerCatcher == null)
        {
            return;
        }

        playerCatcher.ballChild = null;
        ReleaseBall();
        // On the calling client ReleaseBall has already cleared catchBall, so RpcLoseBall does
        // nothing there.
        photonView.RPC("RpcLoseBall", RpcTarget.All);
    }

    [PunRPC]
    void RpcLoseBall()
    {
        if (catchBall)
        {
            playerCatcher.ballChild = null;
            ReleaseBall();
        }
    }

    [PunRPC]
    public void CmdUnchargeBall()
    {
        // Runs on every client; each one also calls CmdLoseBall, and only the master resets the
        // bases.
        idTeam = -1;
        HandleOnTeamChanged.Invoke(null);

        timerOnPlayer = timeOnPlayerMax;
        lastShooter = null;

        CmdLoseBall();
        if (PhotonNetwork.IsMasterClient)
        {
            NetworkGameManager.sInstance.ResetBases();
        }
    }

    // Ball Respawn
    [PunRPC]
    void RpcResetBall()
    {
        idTeam = -1;
        HandleOnTeamChanged.Invoke(null);
        if (catchBall)
        {
            playerCatcher.charCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
            playerCatcher.ballChild = null;
            gameObject.transform.parent = null;
        }
        catchBall = false;
        rb.freezeRotation = false;
        if (lastplayerCatcher != null)
            Physics.IgnoreCollision(physicCollider, lastplayerCatcher.GetComponent<CharacterController>(), false);
        lastplayerCatcher = null;
        playerCatcher = null;
        lastShooter = null;
        rb.velocity = Vector3.zero;
        // Sound
        NetworkGameManager.sInstance.soundPlayer.StartSpawnBall();

        transform.position = NetworkGameManager.sInstance.spawnBallPos.position;
        transform.rotation = NetworkGameManager.sInstance.spawnBallPos.rotation;
        StartCoroutine(RespawnCatchCooldown());
    }

    [PunRPC]
    void ResetTimerPlayerOnBall()
    {
        timerOnPlayer = timeOnPlayerMax;
    }

    // Utility Methods 
    void EquipBall(SportsMan _player)
    {
        lastplayerCatcher = _player.gameObject;
        this.playerCatcher = _player;
        // Example: a player who shoots and catches their own ball keeps the remaining time, while
        // a pass to a teammate starts the teammate at timeOnPlayerMax.
        if (lastShooter != _player)
        {
            timerOnPlayer = timeOnPlayerMax;
        }
        lastShooter = _player;

        this.catchBall = true;
        
        // Passes between teammates keep the same team id and do not raise the event.
        if (idTeam != _player.teamId)
        {
            HandleOnTeamChanged.Invoke(_player.gamePlayer.team);
        }
        idTeam = _player.teamId;

        _player.SetBall(this);
        gameObject.transform.parent = playerCatcher.transform;
        gameObject.transform.forward = playerCatcher.transform.forward;
        // Parented to the player with rotation frozen, so the ball's physics rotation does not
        // fight the per-frame pinning in Update.
        rb.freezeRotation = true;
    }

    void UnequipBall()
    {
        this.transform.parent = null;
        catchBall = false;

        // Relies on lastplayerCatcher still being the current holder, as EquipBall set it.
        Physics.IgnoreCollision(physicCollider, lastplayerCatcher.GetComponent<CharacterController>(), false);
        lastplayerCatcher = null;

        playerCatcher.charCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
        playerCatcher.ballChild = null;
        playerCatcher = null;
        rb.freezeRotation = false;
    }

    void BallTooLongOnPlayer()
    {
        photonView.RPC("CmdUnchargeBall", RpcTarget.All);
    }

    public bool IsCatcherValid(SportsMan _catcher)
    {
        // Refuses players who already hold a ball, the most recent holder, and players who are
        // stunned or respawning.
        if (_catcher.ballChild != null || _catcher.gameObject == lastplayerCatcher)
        {
            return false;
        }
        else if (_catcher.stunned || _catcher.isRespawning)
        {
            return false;
        }

        return true;
    }

    public float GetTimerCatchFactor()
    {
        // Gives 1 at a fresh catch and 0 at expiry; with a maximum of 10 and 2.5 s left, it
        // returns 0.25. The value is negative after expiry until the timer is refilled.
        return timerOnPlayer / timeOnPlayerMax;
    }

    private IEnumerator RespawnCatchCooldown()
    {
        canBeCatch = false;
        yield return new WaitForSeconds(0.3f);
        canBeCatch = true;
    }
}
