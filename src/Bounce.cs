/*
 * Runs the tutorial ball: who holds it, how it is thrown and previewed, and where it respawns.
 * Each frame, Update first pins a held ball to its carrier through AddBallOnSomeone, then lets
 * CanThrowTheBall fire it. Fire picks a velocity, either a ballistic arc from Ballistic or a
 * camera direction, and ReleaseBall then drops ownership. OnTriggerEnter acts only in the
 * Tutorials game state: it hands the ball to whoever touches it and resets or respawns it on goal,
 * ground, outside and gap triggers. playerCatcher and catchBall are the shared holding state, and
 * the paths that end a hold give the holder's camera back the "Xray-able" layer.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class Bounce : MonoBehaviour
{
    private GameManag game;
    /// <summary>
    /// Throw power. BallLost resets it to 0, and ChargePowerThrowBall raises it in steps of 0.5
    /// while charging; because the test is at 30, it can reach 30.5.
    /// </summary>
    private float powerthrow = 15;
    /// <summary>
    /// Overwritten each frame from the aim target's height while a tutorial player holds the ball,
    /// and set back to baseH on every catch.
    /// </summary>
    public float h = 25;
    public float gravity = -18;
    public bool autoAim;
    public bool catchBall;
    public bool chargePowerThrow;
    /// <summary>
    /// Latch so that a goal or outside trigger is handled only once. A catch clears it, and so does
    /// any trigger whose tag OnTriggerEnter does not handle.
    /// </summary>
    bool goalNewBall = false;
    public bool traceLineThrow;
    public bool ballOnGround;
    public float timeBallOnGround;
    float ballSpeed = 23f;
    float frameTime = 0f;

    [SerializeField] Transform ballRespawnFirstPart;
    [SerializeField] Transform ballRespawnSecondPart;
    /// <summary>
    /// Respawn point for goal and gap resets; it starts at the first part and ChangeRespawnPosition
    /// switches it.
    /// </summary>
    Transform currentRespawn;
    /// <summary>
    /// World position at Start, used to reset the ball when it goes outside.
    /// </summary>
    private Vector3 PosballStart;
    public GameObject playerCatcher;

    [SerializeField] GameObject pointBall;

    Score majScore;

    public string nameCatcher;

    bool controllerthrow;
    public bool cancontrollerthrow;
    /// <summary>
    /// A goal respawns the ball, and GoalTuto scores it, only when this is above 0. GoalCollider
    /// activates the base only when it is 0, and landing on the ground with no holder clears it.
    /// </summary>
    public int chargeBall;
    //controller
    public LineRenderer line;
    public Rigidbody ball;
    public bool debugPath;
    public Transform target;

    /// <summary>
    /// Target captured at Start and put back into target on each catch.
    /// </summary>
    Transform LaspPosTarget;
    float baseH = 4;

    GoalCollider goalCollider;

    public SphereCollider physicsCollider;

    SoundPlayer soundPlayer;

    public GameObject impactTrajectory;
    void Start()
    {
        // Keeps the inspector value of h so catches can restore it after Update has changed it.
        baseH = h;
        game = Singleton<Toolbox>.Instance.Get<GameManag>();
        majScore = FindObjectOfType<Score>();
        PosballStart = this.transform.position;
        // The ball starts with an upward pop of 10 units per second.
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.up * 10f;
        goalCollider = FindObjectOfType<GoalCollider>();
        LaspPosTarget = target;
        h = baseH;

        timeBallOnGround = 0;

        currentRespawn = ballRespawnFirstPart;

        soundPlayer = FindObjectOfType<SoundPlayer>();

        impactTrajectory.SetActive(false);
        // Detaches the impact marker so the world positions DrawPath gives it do not move with the
        // ball.
        impactTrajectory.transform.parent = null;
        line.enabled = false;
    }

    void Update()
    {
        // Only a tutorial player's aim changes h; with any other holder, or none, the preview line
        // and impact marker are hidden.
        if(playerCatcher != null)
        {
            if (playerCatcher.GetComponent<PlayerTuto>() != null)
            {
                // Example: an aim point at y 2 gives h 12, and one at y -15 gives |-5| = 5.
                h = Mathf.Abs(playerCatcher.GetComponent<PlayerTuto>().targetAim.transform.position.y + 10f);
            }
            else
            {
                impactTrajectory.SetActive(false);
                line.enabled = false;
            }
        }
        else
        {
            impactTrajectory.SetActive(false);
            line.enabled = false;
        }
        // Pinning comes first so that a throw this frame starts from the carrier's hold point.
        AddBallOnSomeone();
        CanThrowTheBall();
    }

    public void OnTriggerEnter(Collider other)
    {
        // All trigger handling is skipped outside the Tutorials state.
        if (game.gameState == GameManag.GameState.Tutorials)
        {
            if (other.tag == "Player")
            {
                // A player takes only a free ball; an AI, below, takes it even from a holder.
                if (catchBall == false)
                {
                    //pro opti
                    target = LaspPosTarget;
                    h = baseH;


                    ballOnGround = false;
                    catchBall = true;
                    playerCatcher = other.gameObject;
                    timeBallOnGround = 0;
                    goalNewBall = false;
                    // While a tutorial player carries the ball, its camera stops drawing the
                    // "Xray-able" layer.
                    playerCatcher.GetComponent<PlayerTuto>().mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Xray-able"));
                }
            }
            else if (other.tag == "Goal")
            {
                // Handled once per latch. A charged ball respawns and plays the goal sound, and
                // either way it gets a fresh upward velocity of 10.
                if (goalNewBall == false)
                {
                    ballOnGround = false;
                    goalNewBall = true;

                    if (chargeBall > 0)
                    {
                        if (game.gameState == GameManag.GameState.Tutorials)
                        {
                            this.gameObject.transform.position = currentRespawn.position;
                        }
                        else
                        {
                            this.gameObject.transform.position = PosballStart;
                        }
                        soundPlayer.StartGoal();
                    }
                    
                    gameObject.GetComponent<Rigidbody>().velocity = Vector3.up * 10f;
                }
            }
            else if (other.tag == "Ground")
            {
                traceLineThrow = false;
                ballOnGround = true;
                frameTime = 0f;

                // A ball that lands with no holder loses its charge.
                if (game.gameState == GameManag.GameState.Tutorials && playerCatcher == null)
                {
                    chargeBall = 0;
                }
            }
            else if (other.tag == "Outside")
            {
                // Resets to the start position, not to the current respawn point.
                if (goalNewBall == false)
                {
                    ballOnGround = false;
                    goalNewBall = true;
                    this.gameObject.transform.position = PosballStart;
                }
            }
            else if (other.tag == "AI")
            {
                //pro opti
                target = LaspPosTarget;
                h = baseH;

                ballOnGround = false;
                catchBall = true;
                // The previous tutorial holder gets the "Xray-able" layer back before ownership
                // moves to the AI.
                if (playerCatcher != null && playerCatcher.GetComponent<PlayerTuto>() != null)
                {
                    playerCatcher.GetComponent<PlayerTuto>().mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
                }
                playerCatcher = other.gameObject;
                timeBallOnGround = 0;
                goalNewBall = false;
            }
            else if (other.tag == "Gap")
            {
                // Gap resets are not latched, so every entry teleports the ball.
                this.gameObject.transform.position = currentRespawn.position;
            }   
            else
            {
                // Any other trigger re-arms the goal and outside latch.
                ballOnGround = false;
                goalNewBall = false;
            }
        }
    }

    public void ChangeRespawnPosition(string _zoneName)
    {
        // Only "zoneIA" and "zoneBasics" change anything. The ball is released from its holder
        // before it is teleported to the new point.
        if (_zoneName == "zoneIA")
        {
            currentRespawn = ballRespawnSecondPart;
            BallLost();
            this.gameObject.transform.position = currentRespawn.position;
        }
        else if (_zoneName == "zoneBasics")
        {
            currentRespawn = ballRespawnFirstPart;
            BallLost();
            this.gameObject.transform.position = currentRespawn.position;
        }
    }

    public bool CheckIfPlayerHasBall(GameObject player)
    {
        if(player == playerCatcher)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The previous holder, if a tutorial player, is allowed to charge the base again before the
    /// ball passes on, and sees the "Xray-able" layer again.
    /// </summary>
    public void SetPlayerHasBall(GameObject player)
    {
        // Runs before playerCatcher is replaced, because it acts on the previous holder.
        if(playerCatcher != null && playerCatcher.GetComponent<PlayerTuto>() != null)
        {
            playerCatcher.GetComponent<PlayerTuto>().canChargingBase = true;
            playerCatcher.GetComponent<PlayerTuto>().mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
        }
        playerCatcher = player;
        ballOnGround = false;
        catchBall = true;
        timeBallOnGround = 0;
        goalNewBall = false;

        //pro opti
        target = LaspPosTarget;
        h = baseH;
    }
    /// <summary>
    /// Makes the ball's physics collider ignore every collider on the holder for 0.2 seconds, so a
    /// throw does not hit the thrower. StartCoroutine runs the body at once up to the first yield,
    /// so the holder is captured before ReleaseBall sets playerCatcher to null.
    /// </summary>
    IEnumerator ColliderReactivation()
    {
        GameObject player = playerCatcher;
        Collider[] colliders = player.GetComponents<Collider>(); ;

        foreach (Collider col in colliders)
        {
            Physics.IgnoreCollision(physicsCollider, col, true);
        }

        // Re-enabled here because CanThrowTheBall turns it off while the ball is held.
        physicsCollider.enabled = true;
        yield return new WaitForSeconds(0.2f);

        foreach (Collider col in colliders)
        {
            Physics.IgnoreCollision(physicsCollider, col, false);
        }
        yield return 0;
    }
    public void Fire()
    {
        StartCoroutine(ColliderReactivation());

        // Expects a PlayerTuto holder. With useTarget, the ball flies the ballistic arc to the aim
        // point. Otherwise it goes along the free-look camera's forward raised by 0.15: a level
        // forward (0,0,1) becomes (0,0.15,1), which normalized and multiplied by 23 gives about
        // (0,3.41,22.74), roughly 8.5 degrees up.
        if (playerCatcher.GetComponent<PlayerTuto>().useTarget == true)
        {
            FireTarget(playerCatcher.GetComponent<PlayerTuto>().targetAim.transform.position);
        }
        else
        {
            Vector3 vect = Vector3.up * 0.15f;

            Vector3 finalVect = playerCatcher.GetComponent<PlayerTuto>().vcamFreeLook.transform.forward + vect;
                
            ball.velocity = finalVect.normalized * ballSpeed;
        }

        // A human thrower is turned to face the camera's horizontal direction.
        if (playerCatcher.tag == "Player")
        {
            Vector3 orientation = playerCatcher.GetComponent<PlayerTuto>().mainCamera.transform.forward;
            orientation.y = 0;
            playerCatcher.transform.forward = orientation;
        }
        soundPlayer.StartLaunchingBall();
    }

    /// <summary>
    /// Takes the lower-angle arc when one exists; s0 already has length ballSpeed, so normalizing
    /// only keeps that. With no solution it aims straight at the point, raised by 0.15 before
    /// normalizing.
    /// </summary>
    Vector3 GetVelocityShoot(Vector3 _pos)
    {
        Vector3 s1;
        Vector3 s0;
        int numSolutions = Ballistic(transform.position, ballSpeed, _pos, -Physics.gravity.y, out s0, out s1);

        if (numSolutions != 0)
        {
            return s0.normalized * ballSpeed;
        }
        else
        {
            Vector3 vect = Vector3.up * 0.15f;
            return (_pos - transform.position + vect).normalized * ballSpeed;
        }
    }
    public void FireTarget(Vector3 _pos)
    {
        StartCoroutine(ColliderReactivation());
        ball.velocity = GetVelocityShoot(_pos);
    }

    /// <summary>
    /// Finds the launch angles that reach target at a fixed speed under a positive gravity
    /// magnitude. It returns 0, 1 or 2 solutions, with s0 the low arc and s1 the high arc.
    /// </summary>
    public int Ballistic(Vector3 proj_pos, float proj_speed, Vector3 target, float gravity, out Vector3 s0, out Vector3 s1)
    {
        // This check only logs; solving still runs afterwards.
        if (proj_pos == target || proj_speed <= 0 || gravity <= 0)
        {
            Debug.LogError("fts.solve_ballistic_arc called with invalid data");
        }

        s0 = Vector3.zero;
        s1 = Vector3.zero;

        Vector3 diff = target - proj_pos;
        Vector3 diffXZ = new Vector3(diff.x, 0f, diff.z);
        float groundDist = diffXZ.magnitude;

        float speed2 = proj_speed * proj_speed;
        float speed4 = proj_speed * proj_speed * proj_speed * proj_speed;
        float y = diff.y;
        float x = groundDist;
        float gx = gravity * x;

        // Example with speed 23, gravity 9.81 and a target 20 units away at the same height:
        // speed2 is 529, root = 279841 - 9.81·3924 ≈ 241347, and its square root is about 491.3.
        // The angles are then about 10.9 and 79.1 degrees, and 2 is returned.
        float root = speed4 - gravity * (gravity * x * x + 2f * y * speed2);
        // A negative value means the target is out of reach at this speed, for example beyond
        // about 53.9 units on level ground at 23 and 9.81; s0 and s1 stay zero.
        if (root < 0)
        {
            return 0;
        }
         
        root = Mathf.Sqrt(root);

        float lowAngle = Mathf.Atan2(speed2 - root, gx);
        float highAngle = Mathf.Atan2(speed2 + root, gx);
        // The angles are equal only when root is 0, which is the single maximum-range arc.
        int numSolutions = lowAngle != highAngle ? 2 : 1;
        Vector3 groundDir = diffXZ.normalized;
        s0 = groundDir * Mathf.Cos(lowAngle) * proj_speed + Vector3.up * Mathf.Sin(lowAngle) * proj_speed;
        if (numSolutions > 1)
        {
            s1 = groundDir * Mathf.Cos(highAngle) * proj_speed + Vector3.up * Mathf.Sin(highAngle) * proj_speed;
        }
        return numSolutions;
    }

    private void DrawPath()
    {
        Vector3 v1;
        // Uses the same starting velocity as Fire, so the preview matches the real throw.
        if (playerCatcher.GetComponent<PlayerTuto>().useTarget == true)
        {
            v1 = GetVelocityShoot(playerCatcher.GetComponent<PlayerTuto>().targetAim.transform.position);
        }
        else
        {
            Vector3 vect = Vector3.up * 0.15f;

            Vector3 finalVect = playerCatcher.GetComponent<PlayerTuto>().vcamFreeLook.transform.forward + vect;

            v1 = finalVect.normalized * ballSpeed;
        }

        line.enabled = true;
        line.positionCount = 1;
        line.SetPosition(0, transform.position);

        Vector3 p0 = transform.position;
        Vector3 v = v1;
        int reso = 30;
        // Semi-implicit Euler, updating velocity first and then position. Each step covers 1.5
        // fixed steps, so at a 0.02 fixed step the 30 steps cover 0.9 seconds of flight.
        float deltaT = 1.5f;

        for (int i = 1; i <= reso; i++)
        {
            v += Physics.gravity * deltaT * Time.fixedDeltaTime;
            Vector3 p1 = p0;
            p0 += v * deltaT * Time.fixedDeltaTime;

            RaycastHit hit;
            // A segment that hits Terrain ends the line at the hit point. The impact marker is
            // placed a hundredth of a unit off the surface, facing along its normal.
            if (TestRaycastTrajectory(p1, p0, out hit) == true)
            {
                line.positionCount++;
                line.SetPosition(line.positionCount - 1, p0);

            }
            else
            { 
                impactTrajectory.SetActive(true);
                impactTrajectory.transform.position = hit.point + (hit.normal * 0.01f);
                impactTrajectory.transform.forward = hit.normal;

                line.positionCount++;
                line.SetPosition(line.positionCount - 1, hit.point);
                return;
            }
        }
        // No Terrain hit within the 30 steps, so the marker is hidden.
        impactTrajectory.SetActive(false);
    }
    /// <summary>
    /// Returns true when the segment from point1 to point2 meets nothing on the "Terrain" layer.
    /// Otherwise it returns false with the first Terrain entry in the RaycastAll array, and hits on
    /// other layers never stop the path.
    /// </summary>
    private bool TestRaycastTrajectory(Vector3 point1, Vector3 point2, out RaycastHit _hit)
    {
        Vector3 delta;
        delta = point2 - point1;
        RaycastHit[] results = Physics.RaycastAll(point1, delta.normalized, delta.magnitude);
        if(results.Length == 0)
        {
            _hit = new RaycastHit();
            return true;
        }
        for (int i = 0; i < results.Length; i++)
        {
            if(results[i].collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
            {
                _hit = results[i];
                return false;
            }
        }
        _hit = new RaycastHit();
        return true;
    }

    /// <summary>
    /// Forced drop: unparents the ball, restores its physics collider and rotation, clears the
    /// throw charge and gives the holder's camera the "Xray-able" layer back. Unlike ReleaseBall,
    /// it accepts a null holder.
    /// </summary>
    public void BallLost()
    {
        this.gameObject.transform.parent = null;
        physicsCollider.enabled = true;

        catchBall = false;

        powerthrow = 0f;
        chargePowerThrow = false;
        gameObject.GetComponent<Rigidbody>().freezeRotation = false;

        if(playerCatcher != null && playerCatcher.GetComponent<PlayerTuto>() != null)
        {
            playerCatcher.GetComponent<PlayerTuto>().mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
        }
        playerCatcher = null;
    }

    /// <summary>
    /// Runs each frame while the ball is held. It parents the ball to the carrier and snaps it to
    /// the carrier's hold point (0.25 lower for a tutorial player), with velocity zeroed so gravity
    /// cannot pull it away.
    /// </summary>
    private void AddBallOnSomeone()
    {
        if (playerCatcher != null && catchBall)
        {
            this.gameObject.transform.parent = playerCatcher.transform;

            if (playerCatcher.GetComponent<PlayerTuto>() != null)
            {
                Vector3 pos = playerCatcher.GetComponent<PlayerTuto>().ballPositionOnPlayer.transform.position;
                gameObject.GetComponent<Transform>().transform.position = new Vector3(pos.x, pos.y - 0.25f, pos.z);
                gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                // The trajectory preview is drawn only for a boosted player with debugPath set.
                if (playerCatcher.GetComponent<PlayerTuto>().boosted)
                {
                    line.transform.position = ball.transform.position;

                    if (debugPath)
                    {
                        DrawPath();
                    }
                }
                else
                {
                    impactTrajectory.SetActive(false);
                    line.enabled = false;
                }
            }

            else if (playerCatcher.GetComponent<AiAgent>() != null)
            {
                gameObject.GetComponent<Transform>().transform.position = playerCatcher.GetComponent<AiAgent>().ballPositionOnPlayer.transform.position;
            }

            else if (playerCatcher.GetComponent<PlayerTuto>() != null)
            {
                gameObject.GetComponent<Transform>().transform.position = playerCatcher.GetComponent<PlayerTuto>().ballPositionOnPlayer.transform.position;
            }

            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
    }

    private void CanThrowTheBall()
    {
        // Expects playerCatcher to be set whenever catchBall is true, with a UnitsTuto above it.
        // While the unit is not dropping the ball, the ball faces the carrier's way, is registered
        // as the unit's ball and charges.
        if (catchBall == true)
        {

            physicsCollider.enabled = false;

            if(!playerCatcher.GetComponentInParent<UnitsTuto>().dropBall)
            {
                gameObject.GetComponent<Rigidbody>().freezeRotation = true;
                gameObject.transform.forward = playerCatcher.transform.forward;

                if (playerCatcher.GetComponentInParent<UnitsTuto>().ball != gameObject)
                {
                    playerCatcher.GetComponentInParent<UnitsTuto>().ball = gameObject;
                }

                ChargePowerThrowBall();

                if (playerCatcher.tag != "AI")
                {
                    // A human throws on the right trigger or a cancontrollerthrow request, but
                    // only when boosted and in the Tutorials or InGame state.
                    if (InputManager.RTButton() > 0 || cancontrollerthrow)
                    {
                        if (playerCatcher.GetComponent<PlayerTuto>().boosted)
                        {
                            if (game.gameState == GameManag.GameState.Tutorials || game.gameState == GameManag.GameState.InGame)
                            {

                                playerCatcher.GetComponent<PlayerTuto>().anim.SetBool("Shoot", true);
                                // Marks the player as shooter and clears the AI flag; GoalTuto
                                // reads these flags to credit the goal.
                                Singleton<Toolbox>.Instance.Get<AIManager>().playerManager.isShooter = true;
                                Singleton<Toolbox>.Instance.Get<AIManager>().isShooter = false;
                                // Fire must run before ReleaseBall, which sets playerCatcher to
                                // null.
                                Fire();
                                ReleaseBall();
                                controllerthrow = false;
                                cancontrollerthrow = false;
                            }
                        }
                    }
                }
            }
        }
    }

    private void ChargePowerThrowBall()
    {
        if (chargePowerThrow && powerthrow <= 30f)
        {
            powerthrow += 0.5f;
        }
    }

    public void ReleaseBall()
    {
        // Release after a throw; it expects a holder to be set.
        this.gameObject.transform.parent = null;

        catchBall = false;

        if (playerCatcher.GetComponent<PlayerTuto>() != null)
        {
            playerCatcher.GetComponent<PlayerTuto>().mainCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-able");
        }

        playerCatcher = null;

        gameObject.GetComponent<Rigidbody>().freezeRotation = false;
    }
}
