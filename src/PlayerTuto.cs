/*
 * Runs the tutorial player character. CustomAwake caches scene objects, works out the acceleration
 * and braking rates, and aims the cameras. CustomUpdate then reads stick and button input each
 * frame, speeds up or brakes a forward speed, and turns that speed into a camera-relative move
 * passed to the CharacterController. Grounded frames handle jumping, the ball-camera toggle,
 * dodges, slides and tackles. Airborne frames apply gravity and keep the previous heading. Every
 * dash-like move goes through SetDashDirection, which swaps normal movement for a fixed velocity
 * for a set time, while cooldown coroutines and wall-ride raycasts share flags and gravity values
 * with the update loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerTuto : UnitsTuto
{
    /// <summary>
    /// Downward acceleration in units per second squared. WallRide sets it to 0, and every frame
    /// without a wall ride puts it back to 20, so an inspector value other than 20 only lasts until
    /// the first such frame.
    /// </summary>
    public float gravity = 20f;
    private bool isFall;
    private TutorialsManager tutoManager;

    /// <summary>
    /// Velocity passed to the controller on the last frame, vertical part included. Airborne frames
    /// reuse it as the heading.
    /// </summary>
    public Vector3 lastMove;
    /// <summary>
    /// Set to -1 on grounded frames, set to playerManager.jumpSpeed by a jump, and lowered by
    /// gravity while airborne. It becomes the y part of the move.
    /// </summary>
    public float verticalVelocity;
    /// <summary>
    /// Rebuilt each frame from input. It is then flattened, scaled to forwardVelocity and given
    /// verticalVelocity before the move.
    /// </summary>
    private Vector3 targetDirection;
    private Quaternion freeRotation; // Rotation which our mainCamera is pointing
    public bool useCharacterForward = false;
    private Vector2 input;
    public Camera mainCamera;
    public float turnSpeed = 10f;
    /// <summary>
    /// Set to 1 for camera-relative steering and 0.2 for character-forward steering in
    /// UpdateTargetDirection. It scales how fast the body turns.
    /// </summary>
    private float turnSpeedMultiplier;
    [SerializeField] private GameObject respawnPoint;
    public float maxSpeedWalk = 10f;  //=> Max Speed of the player
    public float timeZeroToMax = 2.5f; // Time from 0 to max speed
    /// <summary>
    /// Worked out once in CustomAwake. With the defaults, 10 / 2.5 = 4 units per second gained each
    /// second.
    /// </summary>
    private float accelRateSecWalk; //Acceleration
    public float forwardVelocity = 0; //Current speed of our player
    public float timeBrakeToZero = 0.5f; //Time from max to 0
    /// <summary>
    /// Negative, so adding it slows the player. With the defaults, -10 / 0.5 = -20, so braking from
    /// full speed takes half a second.
    /// </summary>
    private float decelRatePerSec; //DeAcceleration

    public bool hasTackle;

    #region player Skills
    [Header("Skills")]
    public GameObject prefabsRugbyMan;
    public GameObject prefabsFootballer;
    public GameObject prefabsBasketballPlayer;

    public PlayerSkill skill;
    #endregion

    public bool useTarget;
    public SphereCollider colliderForFootballSkill;

    public Transform playerCenter;

    [Header("Camera")]
    public GameObject vcamFreeLook;
    public GameObject cam;

    /// <summary>
    /// Works as a 0/1 switch flipped by R3. A value of 1 means the ball-looking camera object is
    /// active.
    /// </summary>
    public short lockCamBall;

    public GameObject targetAim;
    public float distanceShoot = 25f;
    public Vector3 offsetAim = new Vector3(0f, 0f, 0f);

    [Header("Dash & Dodge")]
    private Vector3 refVelocity = Vector3.zero;
    private Vector3 dashVector = Vector3.zero;
    public float smoothTime = 1f;
    public float dashDistance = 5f;
    public bool inDash = false;
    /// <summary>
    /// Counts seconds since the dash started. The dash ends once this passes timeToDash.
    /// </summary>
    private float timerInDash = 0f;
    Vector3 posDashBegin;
    float timeToDash;
    /// <summary>
    /// Cleared by CooldownTackle and set back to true when the cooldown ends.
    /// </summary>
    private bool canTackle = true;
    private bool canDodge = true;

    [SerializeField] private float slopeForce;
    /// <summary>
    /// Multiplies half the controller height to give the length of the downward slope ray in
    /// OnSlope.
    /// </summary>
    [SerializeField] private float slopeForceRayLength;

    /// <summary>
    /// Sent to the animator as "isGrounded" at the end of each update.
    /// </summary>
    private bool isGrounded;
    public GoalCollider chargingBase;
    private PlayerManager playerManager;
    /// <summary>
    /// Cleared the first time the player enters a "Base" trigger while holding the ball. This class
    /// never sets it back to true.
    /// </summary>
    public bool canChargingBase = true;
    public bool boosted;

    public int PriorityBoostAmount = 10;

    /// <summary>
    /// Cursor locking, the component lookups and the rate calculations all happen here. Changing
    /// maxSpeedWalk, timeZeroToMax or timeBrakeToZero at runtime has no effect on the rates
    /// afterwards.
    /// </summary>
    public override void CustomAwake()
    {
        tutoManager = FindObjectOfType<TutorialsManager>();
        mainCamera = Camera.main;
        playerManager = GetComponent<PlayerManager>();
        Toolbox.Instance.Get<AIManager>().playerManager = playerManager;

        controller = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        bounce = FindObjectOfType<Bounce>();

        accelRateSecWalk = maxSpeedWalk / timeZeroToMax;
        forwardVelocity = 0f;
        decelRatePerSec = -maxSpeedWalk / timeBrakeToZero;
        anim.SetBool("gameStarted", true);


        // Makes the ball camera, enabled by the R3 toggle, keep looking at the ball from the base
        // class.
        cam.GetComponent<CinemachineVirtualCamera>().LookAt = ball.transform;

        var pov = vcamFreeLook.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachinePOV>();
        // Starts the free-look camera at the player's current yaw and a level pitch, so the view
        // begins behind the character.
        pov.m_HorizontalAxis.Value = this.transform.localRotation.eulerAngles.y;
        pov.m_VerticalAxis.Value = 0.0f;
    }
    /// <summary>
    /// Starts a slide only when X is pressed, speed is above 6 and no slide, tackle or dodge is
    /// already running. It returns true once the coroutine has started.
    /// </summary>
    bool IsSliding()
    {
        if (InputManager.XButton() && forwardVelocity > 6 && !isSliding && !tackle && !dodgeLeft && !dodgeRight)
        {
            StartCoroutine(SlideCouroutine());
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sets isSliding at once, which skips the grounded branch of CustomUpdate. After 0.2 s it
    /// dashes 7 units over 0.4 s (17.5 units per second) along the current input direction, then
    /// calls Slide.
    /// </summary>
    IEnumerator SlideCouroutine()
    {
        isSliding = true;
        yield return new WaitForSeconds(0.2f);
        SetDashDirection(targetDirection, 7f, 0.4f);
        Slide();
    }
    public override void CustomUpdate()
    {
        // Keeps the aim target distanceShoot units ahead along the camera's forward axis (25 by
        // default), shifted by offsetAim.
        targetAim.transform.position = this.transform.position + vcamFreeLook.transform.forward * distanceShoot + offsetAim;
        if (skill != null)
        {
            skill.Use();
        }
        
        // boosted is true only while the player holds the ball and presses LT. Losing the ball
        // clears it and stops the aiming animation.
        if (bounce.CheckIfPlayerHasBall(gameObject))
        {
            if (InputManager.LTButton() > 0f)
            {
                anim.SetBool("isAiming", true);
                
                if (!boosted)
                {
                      boosted = true;                    
                }
            }

            else if (boosted)
            {                
                boosted = false;
                anim.SetBool("isAiming", false);
            }
        }

        else
        {

            boosted = false;
            anim.SetBool("isAiming", false);
        }


        // Input is refreshed only on the ground when not dashing or stunned, or when beside a
        // rideable wall. Otherwise the last stick values stay in effect through jumps and dashes.
        if ((controller.isGrounded && !inDash && !stunned) || canWallRide())
        {
            input.x = InputManager.MainHorizontal();
            input.y = InputManager.MainVertical();
        }

        UpdateTargetDirection();

        // While there is input, the free-look field of view widens by 10 degrees per second up to
        // 60. When stunned it narrows by 20 per second down to 40 and speed drops to zero.
        if (input.x != 0 || input.y != 0)
        {
            if (!stunned)
            {
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView += 10f * Time.deltaTime;
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = Mathf.Clamp(vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView, 40f, 60);

                // At 4 units per second squared, going from 0 to the cap of 10 takes 2.5 seconds.
                // The clamp keeps speed within 0 and maxSpeedWalk.
                forwardVelocity += accelRateSecWalk * Time.deltaTime;
                forwardVelocity = Mathf.Clamp(forwardVelocity, 0f, maxSpeedWalk);
            }

            else
            {

                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView -= 20f * Time.deltaTime;
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = Mathf.Clamp(vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView, 40f, 60);
                forwardVelocity = 0;
            }

        }
        else
        {
            if (!stunned)
            {
                // At -20 per second, a speed of 10 reaches 0 in half a second. The clamp stops it
                // from going below zero.
                forwardVelocity += decelRatePerSec * Time.deltaTime; //decrease when we release the input value
                forwardVelocity = Mathf.Clamp(forwardVelocity, 0f, maxSpeedWalk); //Blocked in zero
            }

            else
            {
                forwardVelocity = 0;
            }
        }
        // OnSlope is true when grounded or when the ground below is not flat. The grounded branch
        // below then forces the value to true.
        isGrounded = OnSlope();
        // Processes player being grounded       
        if (controller.isGrounded && !isSliding)
        {
            isGrounded = true;           

            // All grounded actions (jump, camera toggle, dodge, tackle) are blocked while aiming
            // with the ball.
            if (!boosted)
            {


                if (IsSliding()) { }

                // A small constant downward speed keeps the controller pressing into the floor, so
                // CharacterController.isGrounded stays true from frame to frame.
                verticalVelocity = -1;

                if (!bounce.CheckIfPlayerHasBall(gameObject))
                {

                    // R3 toggles the ball camera only without the ball. Holding the ball forces
                    // the camera off in the else branch.
                    if (InputManager.R3Button())
                    {

                        if (!boosted)
                        {
                            if (lockCamBall == 0)
                            {
                                lockCamBall = 1;
                                cam.SetActive(true);
                            }

                            else
                            {

                                lockCamBall = 0;

                                cam.SetActive(false);

                            }
                        }

                    }
                }

                else
                {
                    lockCamBall = 0;
                    cam.SetActive(false);
                }

                if (InputManager.AButton())
                {
                    anim.SetBool("jumped", true);
                    landed = false;
                    // Set after the -1 above, so a jump replaces the ground-holding speed on the
                    // same frame.
                    verticalVelocity = playerManager.jumpSpeed;
                }

                #region DashInput
                // Dodges need the ball. RB is checked first, so it wins if both bumpers are
                // pressed. The sideways vector is added to the input direction before normalising,
                // so with no stick input the dodge goes straight sideways.
                if (bounce.CheckIfPlayerHasBall(gameObject))
                {
                    canDodge = true;

                    if (InputManager.RBButton() && canDodge)
                    {
                        if (!dodgeLeft && !dodgeRight)
                        {
                            dodgeRight = true;
                            anim.SetBool("dodgeRight", dodgeRight);
                            SetDashDirection(targetDirection + transform.right, 7f, 0.4f);

                            // The cooldown waits until the dodge flags are cleared, then another
                            // second, before dodging is allowed again.
                            StartCoroutine(CooldownDodge(1f));
                        }
                    }

                    else if (InputManager.LBButton() && canDodge)
                    {
                        if (!dodgeLeft && !dodgeRight)
                        {
                            dodgeLeft = true;
                            anim.SetBool("dodgeLeft", dodgeLeft);
                            SetDashDirection(targetDirection - transform.right, 7f, 0.4f);

                            StartCoroutine(CooldownDodge(1f));
                        }
                    }
                }

                else
                {
                    // Without the ball, dodging is disabled and tackling is re-enabled on every
                    // grounded frame, even while a tackle cooldown is still running.
                    canDodge = false;
                    canTackle = true;
                }
                #endregion

                // A tackle needs B, a landed state, speed above 5 and canTackle. It dashes 8 units
                // over 0.4 s, which is 20 units per second.
                if (InputManager.BButton() && landed && forwardVelocity > 5 && canTackle) // Dash if BB
                {
                    if (!isSliding && !tackle && !dodgeLeft && !dodgeRight)
                    {
                        SetDashDirection(targetDirection, 8f, 0.4f);

                        hasTackle = true;
                        tackle = true;

                        StartCoroutine(CooldownTackle(1f));

                        // When the player has RugbymanSkillOffline and is within 2 units of the
                        // tutorial AI, the AI manager is told the AI cannot tackle.
                        if (tutoManager.IAtuto != null
                            && GetComponent<RugbymanSkillOffline>() != null
                            && Vector3.Distance(transform.position, tutoManager.IAtuto.transform.position) < 2)
                        {
                            hasTackle = true;
                            aiManager.canTackle = false;
                        }
                    }

                    else
                        hasTackle = false;
                }
            }


        }

        //If we are not grounded we are fall
        else
        {
            // Vertical speed drops by gravity each second, 20 by default. A jump therefore rises
            // for jumpSpeed / 20 seconds before falling.
            verticalVelocity -= gravity * Time.deltaTime;
            // Reusing lastMove keeps the air heading. The flatten, normalise and scale steps below
            // keep only its horizontal direction at the current speed.
            targetDirection = lastMove;
        }



        // Wall riding needs forward plus sideways input and a "WallRide" wall within 2 units while
        // not holding the ball. WallRide then replaces the direction with one along the wall.
        if (input.y > 0 && input.x != 0 && canWallRide())
        {
            WallRide();
        }

        else
        {
            anim.SetBool("wallRunRight", false);
            anim.SetBool("wallRunLeft", false);
            // Restores normal gravity on every frame without a wall ride, undoing the 0 set by
            // WallRide.
            gravity = 20f;
            }


            // Flattening and normalising make diagonal input no faster. Input (1, 1) gives a
            // length of about 1.41, but after normalising and scaling by 10 the speed is 10.
            targetDirection.y = 0;

            targetDirection.Normalize();
            targetDirection *= forwardVelocity;

            // A dash overrides the input-based velocity with refVelocity until timerInDash passes
            // timeToDash. Vertical speed is still applied on top.
            if (inDash == true)
            {
                targetDirection = refVelocity;
                timerInDash += Time.deltaTime;
                if (timerInDash > timeToDash)
                {
                    inDash = false;
                    timerInDash = 0;
                }
            }

            //Apply gravity
            targetDirection.y = verticalVelocity;

            //Player character Euler Rotation
            controller.Move(targetDirection * Time.deltaTime);
            // Move the controller

            //SavedVariables
            lastMove = targetDirection;

            // The character turns only with input and a move faster than 0.1. Each frame it slerps
            // toward the move's yaw by turnSpeed × multiplier × deltaTime, for example 10 × 1 ×
            // 0.016 ≈ 0.16 of the gap.
            if (input != Vector2.zero && targetDirection.magnitude > 0.1f)
            {
                Vector3 lookDirection = targetDirection.normalized;
                freeRotation = Quaternion.LookRotation(lookDirection, transform.up);
                var diferenceRotation = freeRotation.eulerAngles.y - transform.eulerAngles.y;
                var eulerY = transform.eulerAngles.y;

                // Takes the target yaw whenever it differs from the current yaw. Otherwise it
                // keeps the current yaw.
                if (diferenceRotation < 0 || diferenceRotation > 0) eulerY = freeRotation.eulerAngles.y;
                var euler = new Vector3(0, eulerY, 0);

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(euler), turnSpeed * turnSpeedMultiplier * Time.deltaTime);
            }

            // Animator parameters are pushed at the end of every update, so they reflect this
            // frame's final state.
            if (bounce.CheckIfPlayerHasBall(gameObject))
                anim.SetBool("hasBall", true);
            else
                anim.SetBool("hasBall", false);

            anim.SetFloat("velocity", forwardVelocity);
            anim.SetBool("isGrounded", isGrounded);
        anim.SetBool("isSliding", isSliding);
        anim.SetBool("tackle", tackle);
        anim.SetBool("tackleRugbyman", tackleRugbyman);
            anim.SetBool("getTackled", stunned);
    }


    /// <summary>
    /// In camera mode, stick y follows the camera's flattened forward axis and x its right axis. In
    /// character mode the body's own axes are used, turning is slowed to 0.2, and Abs(input.y)
    /// makes pulling back still move forward. The result is not normalised here.
    /// </summary>
    public virtual void UpdateTargetDirection()
    {
        if (!useCharacterForward)
        {
            turnSpeedMultiplier = 1f;
            var forward = mainCamera.transform.TransformDirection(Vector3.forward);
            forward.y = 0;

            //get the right-facing direction of the referenceTransform
            var right = mainCamera.transform.TransformDirection(Vector3.right);
            targetDirection = input.x * right + input.y * forward;
        }
        else
        {
            turnSpeedMultiplier = 0.2f;
            var forward = transform.TransformDirection(Vector3.forward);
            forward.y = 0;

            //get the right-facing direction of the referenceTransform
            var right = transform.TransformDirection(Vector3.right);

            // determine the direction the player will run based on the direction they are facing
            // multiplied by the joystick input axes. 
            // This allows the player to walk in a 360 angle based on the direction they are facing

            targetDirection = input.x * right + Mathf.Abs(input.y) * forward;
        }
    }


    /// <summary>
    /// Wall jump: while airborne, touching a surface whose normal y is below 0.1 with the Jump
    /// button pressed sets jump speed and reflects the direction off the wall. For example, (0, 0,
    /// 5) against normal (0, 0, -1) gives a dot of -5 and becomes (0, 0, -5).
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!controller.isGrounded && hit.normal.y < 0.1f && Input.GetButtonDown("Jump"))
        {
            verticalVelocity = playerManager.jumpSpeed;
            targetDirection -= 2 * Vector3.Dot(targetDirection, hit.normal) * hit.normal;

        }
    }

    /// <summary>
    /// Blocks tackles at once, waits each frame until the tackle flag is cleared, then waits _time
    /// seconds more before allowing another tackle.
    /// </summary>
    IEnumerator CooldownTackle(float _time)
    {
        canTackle = false;
        while (tackle)
        {
            yield return null;
        }
        yield return new WaitForSeconds(_time);
        canTackle = true;
    }
    IEnumerator CooldownDodge(float _time)
    {
        canDodge = false;
        while (dodgeLeft || dodgeRight)
        {
            yield return null;
        }
        yield return new WaitForSeconds(_time);
        canDodge = true;
        Debug.Log("Dodge");
    }

    /// <summary>
    /// Casts 4 units to the right first. The left ray is tried only when the right one hits
    /// nothing. The wall must be tagged "WallRide" with a normal exactly perpendicular to up. For a
    /// player facing +z, either wall gives a direction of (0, 0, 1), along the wall. Gravity
    /// becomes 0 and the player rises slowly at 1 unit per second.
    /// </summary>
    public bool WallRide()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit, 4))
        {
            if (hit.transform.tag == "WallRide" && Vector3.Dot(hit.normal, Vector3.up) == 0)
            {
                anim.SetBool("wallRunRight", true);
                targetDirection = Vector3.Cross(-hit.normal, Vector3.up);
                gravity = 0;
                verticalVelocity = 1;
                return true;
            }
        }

        else if (Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.right), out hit, 4))
        {
            if (hit.transform.tag == "WallRide" && Vector3.Dot(hit.normal, Vector3.up) == 0)
            {
                anim.SetBool("wallRunLeft", true);
                targetDirection = Vector3.Cross(hit.normal, Vector3.up);
                gravity = 0;
                verticalVelocity = 1;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same side rays as WallRide, but at 2 units and with no normal test. It refuses
    /// while holding the ball. Any hit on the right, even a wall not tagged "WallRide", stops the
    /// left ray from being tried.
    /// </summary>
    public bool canWallRide()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit, 2))
        {
            if (hit.transform.tag == "WallRide" && !bounce.CheckIfPlayerHasBall(gameObject))
            {
                return true;
            }
        }

        else if (Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.right), out hit, 2))
        {
            if (hit.transform.tag == "WallRide" && !bounce.CheckIfPlayerHasBall(gameObject))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entering a "Base" trigger with the ball adds one to the ball's chargeBall, only once because
    /// canChargingBase is cleared. GetComponentInParent checks this object first, so it returns
    /// this component. A nonzero chargeBall makes Tuto_Ball_FX show the force shield.
    /// </summary>
    protected void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Base" && canChargingBase && ball.GetComponent<Bounce>().CheckIfPlayerHasBall(gameObject))
        {
            canChargingBase = false;
            gameObject.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall++;
        }
    }

    /// <summary>
    /// True when grounded, or when a downward ray of length height / 2 × slopeForceRayLength hits
    /// any surface whose normal is not exactly up. For example, a height of 2 and a multiplier of
    /// 1.5 give a 1.5-unit ray.
    /// </summary>
    bool OnSlope()
    {
        if (controller.isGrounded)
            return true;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, controller.height / 2 * slopeForceRayLength))
            if (hit.normal != Vector3.up)
                return true;

        return false;
    }

    /// <summary>
    /// Only the direction of the given vector matters, because it is normalised. The speed is
    /// length / time, for example 7 / 0.4 = 17.5 units per second, covering 7 units in 0.4 s. A
    /// zero direction gives zero velocity, so the player stands still for the dash time.
    /// </summary>
    public void SetDashDirection(Vector3 direction, float lenght, float time)
    {
        Vector3 finalDir = direction.normalized;
        dashVector = transform.position + finalDir * lenght;
        timeToDash = time;
        inDash = true;
        posDashBegin = transform.position;

        refVelocity = finalDir * lenght / time;
    }
}
