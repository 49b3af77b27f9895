/*
 * Drives a networked player character in a Photon ball-sports match. On the owning client,
 * LateUpdate reads input, builds a camera-relative heading, ramps speed, applies gravity, and can
 * swap in a dash, slide, tackle, dodge, wall ride or wall jump before moving the
 * CharacterController. State changes are mirrored to every client through Cmd RPCs, each guarded
 * so a repeated call changes nothing. A shot is computed locally but sent to the master client,
 * which fires and releases the ball and then broadcasts RpcShotBall so the other clients drop
 * their copy. Start assigns the camera and then calls Init, which binds the GamePlayer, team
 * colours, camera layers and sport skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Cinemachine;
using Photon.Pun.UtilityScripts;

public class SportsMan : MonoBehaviourPunCallbacks
{
    protected CharacterController controller;

    protected bool hasTackleSpeed = true;

    public Animator anim;
    protected Vector3 moveDirection = new Vector3(0, 0, 0);

    /// <summary>
    /// Capsule centers for standing and sliding, paired with heights 2.6 and 1 in EndSlide and
    /// Slide, so the capsule always sits on the character's origin.
    /// </summary>
    private Vector3 defaultCenter = new Vector3(0, 1.3f, 0);
    private Vector3 slideCenter = new Vector3(0, 0.5f, 0);

    public float timerSkill = 5f;

    public float maxspeed = 8;
    public float jumpMaxSpeed = 15;
    public float rotationSpeed = 180;
    public float gravity = 20f;
    public float turnSpeed = 10;

    public float maxSpeedWalk = 10;
    public float timeZeroToMax = 2.5f;
    public float timeBrakeToZero = 0.5f;
    public float distanceShoot = 25;
    public Vector3 offsetAim = new Vector3(0, 0, 0);

    /// <summary>
    /// Countdown length that RespawnTimerCoroutine copies into timerRespawnCurrent; the public
    /// field exposes the remaining seconds while waiting.
    /// </summary>
    private float timerRespawn = 5f;
    public float timerRespawnCurrent = 5f;

    /// <summary>
    /// Horizontal velocity of the current dash, set by SetDashDirection; it replaces the
    /// input-driven movement while inDash is true.
    /// </summary>
    private Vector3 refVelocity = Vector3.zero;
    private Vector3 dashVector = Vector3.zero;
    public float smoothTime = 1f;
    public float timeToDash = 1;
    public float dashDistance = 5;

    public GameObject ballPositionOnPlayer;

    public PlayerManager playermanager;

    public bool tackleRugbyman = false;
    public bool tackle = false;
    /// <summary>
    /// Set when a dodge starts and cleared by IsDodgingRightEnd or IsDodgingLeftEnd; while either
    /// is set, tackles, slides and new dodges are refused.
    /// </summary>
    private bool dodgeLeft = false;
    private bool dodgeRight = false;
    public bool isDodging = false;

    /// <summary>
    /// Cooldown gates: cleared at the start of CooldownTackle or CooldownDodge and restored once
    /// the action has ended and the delay has passed.
    /// </summary>
    private bool canTackle = true;
    private bool canDodge = true;

    public NetworkBall ballChild;
    public float speed;
    private bool isSliding = false;
    /// <summary>
    /// Becomes true once a shot RPC is sent, so holding the trigger does not send another; SetBall
    /// clears it when a ball is caught.
    /// </summary>
    public bool haveShoot = false;
    public float currentSpeedcurrentSpeed;
    public float currentjumpSpeed;
    public int PriorityBoostAmount = 10;

    public Vector3 lastMove;
    public float verticalVelocity;

    public Vector3 targetDirection;
    private Quaternion freeRotation;

    public bool useCharacterForward;

    /// <summary>
    /// Stick input; it is refreshed only when not stunned or when a wall-ride surface is beside the
    /// character, otherwise it keeps its previous value.
    /// </summary>
    private Vector2 input;
    /// <summary>
    /// Scales the turn Slerp: 1 for camera-relative steering, 0.2 for character-forward steering.
    /// </summary>
    private float turnSpeedMultiplier;

    private float accelRateSecWalk;
    public float forwardVelocity;
    private float decelRatePerSec;
    public bool landed = true;

    public bool useTargetToAim;
    [SerializeField] private GameObject targetPosCamera;

    public string playerName;

    public int teamId;
    /// <summary>
    /// Makes Init run only once, however many times it is called.
    /// </summary>
    private bool wasInit;

    public PlayerSkill skill;
    public GameObject playerMesh;
    public bool inDash;
    /// <summary>
    /// Seconds spent in the current dash, compared against timeToDash.
    /// </summary>
    private float timerInDash;

    public Transform playerCenter;

    [Header("Camera")]
    public Camera charCamera;
    public GameObject vcamFreeLook;
    public GameObject camLockBall;
    public GameObject targetAim;
    public bool boosted;
    public GamePlayer gamePlayer;
    /// <summary>
    /// Toggle for the ball-lock camera: 0 means off and 1 means on, flipped by R3.
    /// </summary>
    public short lockCamBall;

    [SerializeField] private float slopeForce;
    [SerializeField] private float slopeForceRayLength;

    /// <summary>
    /// Feeds only the animator; movement decisions use controller.isGrounded directly.
    /// </summary>
    private bool isGrounded;

    private Vector3 posDashBegin;
    private TargetDirectionHelp targetDirectionHelp;

    [Header("Skills")]
    public GameObject footballColliderPrefabs;

    public GameObject speedShield;
    public GameObject prefabsBasketballPlayer;

    public bool stunned = false;
    public bool isRespawning = false;

    public bool isBumping;
    private SoundPlayer soundPlayer;

    /// <summary>
    /// A GamePlayer owned by the same Photon player must already be in playerList, because the team
    /// and sport are read from it right after the search.
    /// </summary>
    public void Init()
    {
        if(wasInit)
            return;
        
        // Every entry is checked, so if several match, the last one wins.
        foreach(GamePlayer gp in NetworkGameManager.sInstance.playerList)
        {
            if(gp.photonView.Owner == photonView.Owner)
            {
                gamePlayer = gp;
                gamePlayer.sportsMan = this;
            }
        }

        // SetTeam runs first and, for the owner, changes charCamera's culling mask, so charCamera
        // must be assigned before Init runs.
        SetTeam(gamePlayer.team.idTeam);
        
        SetSport(gamePlayer.typeSports);

        // Sets the POV camera's yaw to the character's facing and its pitch to level, so the view
        // starts behind the character.
        CinemachinePOV cinemahine = vcamFreeLook.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachinePOV>();
        cinemahine.m_HorizontalAxis.Value = transform.rotation.eulerAngles.y;
        cinemahine.m_VerticalAxis.Value = 0f;

        if (photonView.IsMine)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            targetDirectionHelp = GetComponentInChildren<TargetDirectionHelp>();

            // For the local player, moves its own X-ray mesh to the Default layer.
            GetComponent<TeamColor>().XrayVisibleMesh.layer = LayerMask.NameToLayer("Default");

            // Registers this character's SoundPlayer as the game manager's sound player for the
            // local player.
            NetworkGameManager.sInstance.soundPlayer = GetComponent<SoundPlayer>();
        }

        wasInit = true;
    }

    private void Awake()
    {
        anim = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();
        playermanager = GetComponent<PlayerManager>();
        soundPlayer = GetComponent<SoundPlayer>();

        // Converts times into rates: with maxSpeedWalk 10, timeZeroToMax 2.5 and timeBrakeToZero
        // 0.5, speed rises by 4 per second and falls by 20 per second.
        accelRateSecWalk = maxSpeedWalk / timeZeroToMax;
        forwardVelocity = 0f;
        decelRatePerSec = -maxSpeedWalk / timeBrakeToZero;
    }

    void Start()
    {
        // Assigned before Init, because SetTeam uses charCamera.
        charCamera = NetworkGameManager.sInstance.MainCam;

        Init();

        //Name and vcams
        GameObject vcams = new GameObject();
        vcams.name = photonView.Owner.NickName;

        vcamFreeLook.transform.parent = vcams.transform;
        // Only the owner's free-look camera is active, so each client renders through its own
        // player's view.
        vcamFreeLook.SetActive(photonView.IsMine);
        

        camLockBall.transform.parent = vcams.transform;
        camLockBall.SetActive(false);

        transform.parent = vcams.transform;
        targetAim.transform.parent = vcams.transform;
    
        anim.SetBool("gameStarted", true);
    }

    /// <summary>
    /// Unlinks the GamePlayer and destroys the grouping parent, which takes the detached cameras
    /// and aim target with it.
    /// </summary>
    private void OnDestroy() {
        if(gamePlayer != null) {
            gamePlayer.sportsMan = null;
        }

        Destroy(transform.parent.gameObject);
    }

    void Update()
    {
        if (photonView.IsMine && !isRespawning)
        {
            // Places the aim target distanceShoot units along the camera's forward, plus
            // offsetAim; with the default of 25 it sits 25 units ahead of the character along the
            // view.
            targetAim.transform.position = transform.position + vcamFreeLook.transform.forward * distanceShoot + offsetAim;

            //Skill player
            if(skill != null)
                skill.Use();
            
            // A shot needs a carried ball, the right trigger, boosted (set while the left trigger
            // is held) and no shot already sent; the velocity is computed here, but the master
            // client applies it.
            if (ballChild != null && InputManager.RTButton() > 0f && boosted && !haveShoot)
            {
                anim.SetBool("Shoot", true);
                Vector3 velocityShot = ballChild.GetComponent<NetworkBall>().GetVelocityShot();
                
                Debug.Log("Client ShotBall");
                photonView.RPC("CmdShotBall", RpcTarget.MasterClient, velocityShot);

                // Replaces only the yaw with the camera's heading, keeping pitch and roll, so the
                // character faces where the shot goes.
                Vector3 eulerRotation = transform.rotation.eulerAngles;
                eulerRotation.y = Quaternion.LookRotation(vcamFreeLook.transform.forward, transform.up).eulerAngles.y;
                transform.rotation = Quaternion.Euler(eulerRotation);
                haveShoot = true;
            }   
        }
    }

    /// <summary>
    /// Runs the owner's movement each frame in a fixed order: direction helper, boost state, input,
    /// heading, speed ramp, tackle, grounded actions or gravity, wall ride, speed scaling, dash
    /// override, vertical velocity, move, rotate, then animator parameters.
    /// </summary>
    void LateUpdate()
    {
        if (photonView.IsMine && !isRespawning)
        {
            //Update target direction help
            if(targetDirectionHelp != null) {
                // The helper points at the ball only while the character is not carrying it.
                if(ballChild == null) {
                    targetDirectionHelp.SetTarget(NetworkGameManager.sInstance.ball);
                    
                } else {
                    targetDirectionHelp.SetTarget(null);
                }
                
            }

            if (ballChild != null)
            {
                // Holding the left trigger with the ball sends CmdStartBoosted once, since the RPC
                // is skipped when already boosted; releasing it sends CmdEndBoosted.
                if(InputManager.LTButton() > 0)
                {
                    anim.SetBool("isAiming", true);

                    if(!boosted)
                    {
                        photonView.RPC("CmdStartBoosted", RpcTarget.All);
                    }
                }
                else if(boosted)
                {
                    photonView.RPC("CmdEndBoosted", RpcTarget.All);
                    anim.SetBool("isAiming", false);
                }
            }
            else
            {
                // Without a ball, CmdEndBoosted goes to all clients every frame; receivers that
                // are already unboosted return at once.
                photonView.RPC("CmdEndBoosted", RpcTarget.All);
                anim.SetBool("isAiming", false);
            }

            if (stunned == false || canWallRide() == true)
            {
                //Get input Direction
                input.x = InputManager.MainHorizontal();
                input.y = InputManager.MainVertical();
            }
        
            // speed based on the direction the player is inputting.
            UpdateTargetDirection();

            // With input, the field of view widens by 10 degrees per second and speed rises by
            // accelRateSecWalk; both are clamped, the view to 40–60. With the defaults, speed goes
            // from 0 to 10 in 2.5 s, gaining about 0.067 per frame at 60 fps.
            if(input.x != 0 || input.y != 0)
            {
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView += 10f * Time.deltaTime;
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = Mathf.Clamp(vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView, 40f, 60);
                forwardVelocity += accelRateSecWalk * Time.deltaTime;
                forwardVelocity = Mathf.Clamp(forwardVelocity, 0, maxSpeedWalk);
            }
            else
            {
                // Without input, the view narrows by 20 degrees per second and speed falls by 20
                // per second, so the default top speed of 10 reaches 0 in 0.5 s.
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView -= 20f * Time.deltaTime;
                vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = Mathf.Clamp(vcamFreeLook.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView, 40f, 60);
                forwardVelocity += decelRatePerSec * Time.deltaTime;
                forwardVelocity = Mathf.Clamp(forwardVelocity, 0, maxSpeedWalk);
            }

            // is on the floor.
            isGrounded = OnSlope();

            // A tackle needs ground contact, B, a finished landing, speed above 5 (about 1.25 s of
            // input from rest with the defaults), a ready cooldown, no ball, and no slide, tackle
            // or dodge in progress.
            if (controller.isGrounded && InputManager.BButton() && landed && forwardVelocity > 5f && canTackle && ballChild == null && !isSliding && tackle == false && dodgeLeft == false && dodgeRight == false)
            {
                photonView.RPC("CmdStartTackle", RpcTarget.All);

                //Dash forward
                SetDashDirection(targetDirection, 7, 0.4f);
                tackle = true;

                // The cooldown first waits for tackle to clear and then adds 1 s.
                StartCoroutine(CooldownTackle(1f));
            }

            // Jump, slide, camera lock and dodge happen only when grounded, not sliding and not
            // stunned; in every other case the else branch applies gravity.
            if (controller.isGrounded && isSliding == false && stunned == false)
            {
                //when on the boost, you can't jump or slide
                if (boosted == false)
                {
                    IsSliding();
                    
                    // A small downward velocity keeps the controller pressed to the ground so
                    // isGrounded stays true; it is skipped while bumping so an outside vertical
                    // velocity is not overwritten.
                    if(!isBumping)
                        verticalVelocity = -1;

                    // jump
                    if (InputManager.AButton())
                    {
                        anim.SetBool("jumped", true);
                        landed = false;
                        verticalVelocity = playermanager.jumpSpeed;
                    }

                    // The ball-lock camera can be toggled only while a loose ball exists;
                    // otherwise it is forced off.
                    if(NetworkGameManager.sInstance.ball != null && ballChild == null)
                    {
                        //Switch camera for the ball
                        if(InputManager.R3Button() && boosted == false)
                        {
                            camLockBall.GetComponent<CinemachineVirtualCamera>().LookAt = NetworkGameManager.sInstance.ball.transform;

                            if(lockCamBall == 0)
                            {
                                lockCamBall = 1;
                                camLockBall.SetActive(true);
                            }
                            else
                            {
                                lockCamBall = 0;
                                camLockBall.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        lockCamBall = 0;
                        camLockBall.SetActive(false);
                    }

                    //When we have a ball, we can dodge
                    if(ballChild != null)
                    {
                        // RB is checked first: if RB is held while a dodge is already running, LB
                        // is not checked that frame. The dodge heading adds the side vector to the
                        // raw input heading, and SetDashDirection normalizes the result.
                        if (InputManager.RBButton() && canDodge == true)
                        {
                            if (dodgeLeft == false && dodgeRight == false)
                            {
                                //Dash on the side right
                                dodgeRight = true;
                                anim.SetBool("dodgeRight", dodgeRight);
                                SetDashDirection(targetDirection + transform.right, 7, 0.4f);
                                isDodging = true;
                                // CooldownDodge waits until isDodging clears, which only happens
                                // through CmdEndDodge or CmdDisableSportsman.
                                StartCoroutine(CooldownDodge(1f));
                                photonView.RPC("CmdStartDodge", RpcTarget.All);
                            }  
                        }
                        else if (InputManager.LBButton() && canDodge == true && dodgeLeft == false && dodgeRight == false)
                        {
                            //Dash on the side left
                            dodgeLeft = true;
                            anim.SetBool("dodgeLeft", dodgeLeft);
                            SetDashDirection(targetDirection - transform.right, 7, 0.4f);
                            isDodging = true;
                            StartCoroutine(CooldownDodge(1f));
                            photonView.RPC("CmdStartDodge", RpcTarget.All);
                        }
                    }
                }
            }
            else
            {
                // Gravity builds up: with 20, vertical velocity drops by 10 in half a second. The
                // heading falls back to last frame's motion, so the character keeps its direction
                // while airborne.
                verticalVelocity -= gravity * Time.deltaTime;

                targetDirection = lastMove;
            }

            // Flattening and normalizing leave only a heading, so speed comes from forwardVelocity
            // alone; a zero vector stays zero.
            targetDirection.y = 0;
            targetDirection.Normalize();
            //If the player is on the wall he can ride the wall to prolongate the jump
            if (input.y > 0 && input.x != 0 && canWallRide())
            {
                // Wall riding needs forward input, sideways input, and a WallRide surface within 2
                // units on either side.
                WallRide();
            }
            else
            {
                anim.SetBool("wallRunRight", false);
                anim.SetBool("wallRunLeft", false);
                // Restores gravity to 20 whenever the character is not wall riding, whatever value
                // was serialized.
                gravity = 20;     
            }

            // During a wall ride this is up to 1.5 times maxSpeedWalk, for example 10 × 1.5 = 15,
            // until next frame's clamp brings it back to 10 before WallRide multiplies again.
            targetDirection *= forwardVelocity;

            if (inDash == true)
            {
                // While a dash lasts, its fixed velocity replaces the horizontal movement;
                // vertical velocity is still applied below.
                targetDirection = refVelocity;

                timerInDash += Time.deltaTime;
                if (timerInDash > timeToDash)
                {
                    inDash = false;
                    timerInDash = 0;
                }
            }

            targetDirection.y = verticalVelocity;

            //Move player
            controller.Move(targetDirection * Time.deltaTime);
            // Stores the full velocity, including any wall-jump reflection applied by
            // OnControllerColliderHit during the Move call above, as the heading used while
            // airborne.
            lastMove = targetDirection;

            //Rotate to targetDirection
            if (input != Vector2.zero && targetDirection.magnitude > 0.1f)
            {
                Vector3 lookDirection = targetDirection.normalized;

                freeRotation = Quaternion.LookRotation(lookDirection, transform.up);
                var diferenceRotation = freeRotation.eulerAngles.y - transform.eulerAngles.y;
                var eulerY = transform.eulerAngles.y;

                // Any nonzero yaw difference takes the target yaw, and the Slerp factor of
                // turnSpeed × multiplier × deltaTime sets the turn rate; with the defaults at 60
                // fps it is about 0.17 per frame.
                if (diferenceRotation < 0 || diferenceRotation > 0) eulerY = freeRotation.eulerAngles.y;
                var euler = new Vector3(0, eulerY, 0);

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(euler), turnSpeed * turnSpeedMultiplier * Time.deltaTime);
            }

            //Animator
            if (ballChild != null)
            {
                anim.SetBool("hasBall", true);
            } else {
                anim.SetBool("hasBall", false);
            }

            anim.SetFloat("velocity", forwardVelocity);
            anim.SetBool("isGrounded", isGrounded);
            anim.SetBool("isSliding", isSliding);
            anim.SetBool("tackle", tackle);
            anim.SetBool("getTackled", stunned);
            anim.SetBool("tackleRugbyman", tackleRugbyman);
        }
    }

    /// <summary>
    /// Builds an unscaled heading from input. Camera mode uses the camera's flattened forward and
    /// its right; character mode uses the character's own axes with the absolute value of forward
    /// input, so pulling back still moves forward, and turning is slower.
    /// </summary>
    public virtual void UpdateTargetDirection()
    {
        if (!useCharacterForward)
        {
            turnSpeedMultiplier = 1f;
            Vector3 v = charCamera.transform.TransformDirection(Vector3.forward);

            v.y = 0;

            Vector3 h = charCamera.transform.TransformDirection(Vector3.right);

            targetDirection = input.x * h + input.y * v;
        }
        else
        {

            turnSpeedMultiplier = 0.2f;
            Vector3 v = transform.TransformDirection(Vector3.forward);

            v.y = 0;

            Vector3 h = transform.TransformDirection(Vector3.right);

            targetDirection = input.x * h + Mathf.Abs(input.y) * v;
        }
    }

    /// <summary>
    /// Keeps canTackle false until the tackle ends, then waits _time more seconds before allowing
    /// another.
    /// </summary>
    private IEnumerator CooldownTackle(float _time)
    {
        canTackle = false;
        while (tackle == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(_time);

        canTackle = true;

        Debug.Log("canTackle");
    }

     /// <summary>
     /// Same pattern as CooldownTackle, waiting on isDodging.
     /// </summary>
     private IEnumerator CooldownDodge(float _time)
    {
        canDodge = false;

        while (isDodging == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(_time);

        canDodge = true;

        Debug.Log("canDodge");
    }

    /// <summary>
    /// Reads the legacy Unity "Slide" button rather than InputManager. It returns true whenever the
    /// button is pressed above speed 6, even if a slide could not start; the caller ignores the
    /// result.
    /// </summary>
    public bool IsSliding()
    {
         //Sliding enabled
        if (Input.GetButtonDown("Slide") && forwardVelocity > 6)
        {
            if (!isSliding && tackle == false && dodgeLeft == false && dodgeRight == false)
            {
                // The coroutine sets isSliding before its first yield, so by the time
                // CmdStartSlide reaches this client the guard makes it do nothing here; other
                // clients shrink the capsule at once.
                StartCoroutine(SlideCouroutine());
                photonView.RPC("CmdStartSlide", RpcTarget.All);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The owner marks the slide immediately, but shrinks the capsule and dashes 7 units over 0.4 s
    /// only after 0.2 s.
    /// </summary>
    private IEnumerator SlideCouroutine()
    {
        isSliding = true;
        anim.SetBool("isSliding", isSliding);
        yield return new WaitForSeconds(0.2f);

        Slide();
        SetDashDirection(targetDirection, 7, 0.4f);
    }

    public void SetBall(NetworkBall _ball)
    {
        ballChild = _ball;

        if (photonView.IsMine) {
            // Clears the Xray-able bit from the owner's culling mask.
            charCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Xray-able"));
        }

        haveShoot = false;
    }

    /// <summary>
    /// Broadcasts the stun and also sets the same state locally, so it holds here whatever order
    /// the RPC arrives in.
    /// </summary>
    public void SetStun()
    {
        photonView.RPC("CmdStartStun", RpcTarget.All);

        forwardVelocity = 0f;
        lastMove = Vector3.zero;
        stunned = true;
        inDash = false;
        anim.SetBool("getTackled", stunned);
    }

    public void SetEndStun()
    {
        stunned = false;
        anim.SetBool("getTackled", stunned);

        // Only the owner broadcasts the end of the stun; other clients clear it through
        // CmdEndStun.
        if(photonView.IsMine)
            photonView.RPC("CmdEndStun", RpcTarget.All);
    }

    public void IsTackleEnd()
    {
        if(tackle == false)
            return;

        tackle = false;
        anim.SetBool("tackle", tackle);
        // The owner resumes at speed 2; its own CmdEndTackle then returns early because tackle is
        // already false. Other clients resume at 5.1 instead.
        forwardVelocity = 2;

        if(photonView.IsMine)
            photonView.RPC("CmdEndTackle", RpcTarget.All);
    }

    public void IsTackleRugbymanEnd()
    {
        tackleRugbyman = false;
        anim.SetBool("tackleRugbyman", tackleRugbyman);

        if(photonView.IsMine)
            photonView.RPC("CmdEndTackleRugbyman", RpcTarget.All);
    }

    /// <summary>
    /// Clears only the direction flag; isDodging is cleared by the CmdEndDodge that the owner
    /// sends.
    /// </summary>
    public bool IsDodgingRightEnd()
    {
        dodgeRight = false;
        anim.SetBool("dodgeRight", false);

        if (photonView.IsMine)
            photonView.RPC("CmdEndDodge", RpcTarget.All);

        return true;
    }

    public bool IsDodgingLeftEnd()
    {
        dodgeLeft = false;
        anim.SetBool("dodgeLeft", false);

        if (photonView.IsMine)
            photonView.RPC("CmdEndDodge", RpcTarget.All);

        return true;
    }

    public bool IsShootingEnd()
    {
        anim.SetBool("Shoot", false);
        return true;
    }

    public bool IsJumpingEnd()
    {
        anim.SetBool("jumped", false);
        return true;
    }

    /// <summary>
    /// Setting landed again is what re-enables tackles after a jump.
    /// </summary>
    public bool IsLandingEnd()
    {
        landed = true;
        anim.SetBool("jumped", false);
        return true;
    }

    public bool IsSlidingEnd()
    {
        // Restores the capsule locally first, so the broadcast CmdEndSlide does nothing on the
        // owner.
        EndSlide();

        if(photonView.IsMine)
            photonView.RPC("CmdEndSlide", RpcTarget.All);

        return true;
    }

    /// <summary>
    /// Wall jump: airborne, hitting a near-vertical surface (normal y below 0.1) not tagged
    /// NotWallJumpable, with no ceiling within 3 units above the head, while A is held.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        RaycastHit upHit;
        if (!controller.isGrounded && hit.normal.y < 0.1f && hit.gameObject.tag != "NotWallJumpable" && !Physics.Raycast(new Vector3(transform.position.x, transform.position.y + controller.height, transform.position.z), transform.TransformDirection(Vector3.up), out upHit, 3) && InputManager.AButton())
        {
            verticalVelocity = forwardVelocity;
            // Reflects the heading off the wall with v − 2(v·n)n; for example, (0,0,10) against a
            // normal of (0,0,-1) becomes (0,0,-10), and LateUpdate then stores it in lastMove.
            targetDirection -= 2 * Vector3.Dot(targetDirection, hit.normal) * hit.normal;
        }
    }

    /// <summary>
    /// Runs only for the owner, and only for an opposing player who is neither dodging nor stunned,
    /// while this character is tackling and the other is carrying the ball with state None. The
    /// master client then runs CmdTacklePlayer on the victim, receiving this character's view ID.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(!photonView.IsMine)
            return;

        if (other.gameObject.GetComponent<SportsMan>() != null)
        {
            SportsMan player = other.gameObject.GetComponent<SportsMan>();

            if (player == this)
                return;

            if(player != null && player.teamId != teamId)
            {
                if (player.isDodging || player.stunned)
                {
                    return;
                }

                if (tackle == true && player.ballChild != null && player.playermanager.state == PlayerManager.State.None)
                {
                    player.photonView.RPC("CmdTacklePlayer", RpcTarget.MasterClient, photonView.ViewID);
                }
            }
        }
    }

    public void SetTeam(int id)
    {
        teamId = id;
        
        // Team 0 passes false to SetTeamColor and every other id passes true.
        if(teamId == 0)
        {
            GetComponent<TeamColor>().SetTeamColor(false);
        } else
        {
            GetComponent<TeamColor>().SetTeamColor(true);
        }

        // The owner's camera shows its own team's X-ray layer, and the owner's own X-ray mesh is
        // hidden.
        if (photonView.IsMine) {
            SetCameraLayerTeam();
            GetComponent<TeamColor>().XrayVisibleMesh.SetActive(false);
        }
    }

    void SetCameraLayerTeam() {

        if (teamId == 0) {
            charCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-teamA");
        } else {
            charCamera.cullingMask |= 1 << LayerMask.NameToLayer("Xray-teamB");
        }
    }

    public void SetSport(PlayerManager.TypeSports sport)
    {
        // Removes the previous skill component before adding the new one; NotSelected adds none.
        if(skill != null)
            Destroy(skill);

        switch (sport)
        {
            case PlayerManager.TypeSports.NotSelected:
                Debug.Log("No Sport");
                break;
            case PlayerManager.TypeSports.Basketball:
                skill = gameObject.AddComponent<BasketSkill>();
                break;
            case PlayerManager.TypeSports.Football:
                skill = gameObject.AddComponent<FootballSkill>();
                break;
            case PlayerManager.TypeSports.Rugby:
                skill = gameObject.AddComponent<RugbymanSkill>();
                break;
        }
    }

    /// <summary>
    /// Casts 4 units to the right first; the left cast runs only if the right one hits nothing, so
    /// a non-WallRide object on the right stops the check.
    /// </summary>
    public bool WallRide()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit, 4))
        {
            Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.right), Color.cyan, 2f);
            // The wall must be exactly vertical, meaning its normal has zero dot product with up.
            if (hit.transform.tag == "WallRide" && Vector3.Dot(hit.normal, Vector3.up) == 0)
            {
                anim.SetBool("wallRunRight", true);

                // Runs along the wall: for a right-hand wall with normal (-1,0,0), the cross
                // product of (1,0,0) and up gives (0,0,1). Zeroing gravity and vertical velocity
                // holds the current height.
                targetDirection = Vector3.Cross(-hit.normal, Vector3.up);
                gravity = 0;
                verticalVelocity = 0;
                forwardVelocity *= 1.5f;

                Debug.DrawRay(transform.position, targetDirection, Color.blue, 2f);

                return true;
            }
        }
        else if (Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.right), out hit, 4))
        {
            Debug.DrawRay(transform.position, transform.TransformDirection(-Vector3.right), Color.cyan, 2f);
            if (hit.transform.tag == "WallRide" && Vector3.Dot(hit.normal, Vector3.up) == 0)
            {
                anim.SetBool("wallRunLeft", true);

                targetDirection = Vector3.Cross(hit.normal, Vector3.up);
                gravity = 0;
                verticalVelocity = 0;
                forwardVelocity *= 1.5f;

                Debug.DrawRay(transform.position, targetDirection, Color.blue, 2f);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same cast order as WallRide but only 2 units long; it requires no carried ball and does not
    /// check the wall's angle.
    /// </summary>
    public bool canWallRide()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit, 2f))
        {
            if (hit.transform.tag == "WallRide" && ballChild == null)
            {
               return true;
            }
        }
        else if (Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.right), out hit, 2f))
        {
            if (hit.transform.tag == "WallRide" && ballChild == null)
            {
               return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Velocity is length divided by time along the normalized direction: 7 / 0.4 = 17.5 units per
    /// second, covering 7 units in 0.4 s. A zero direction gives a zero dash. The call also
    /// overwrites timeToDash.
    /// </summary>
    public void SetDashDirection(Vector3 direction, float lenght, float time)
    {
        Vector3 dashDirection = direction.normalized;
        dashVector = transform.position + dashDirection * lenght;
        timeToDash = time;
        inDash = true;
        posDashBegin = transform.position;
        refVelocity = dashDirection * lenght / time;
    }

    /// <summary>
    /// Clears ballChild on every other registered player, then calls CatchBall only when the
    /// catcher changes, so a repeated call does not catch again.
    /// </summary>
    public static void SetSportManCatcher(SportsMan _catcher, NetworkBall ball) {
        foreach(GamePlayer gp in NetworkGameManager.sInstance.playerList) {
            if(gp.sportsMan != null && gp.sportsMan != _catcher && gp.sportsMan.ballChild != null) {
                gp.sportsMan.ballChild = null;
            }
        }

        if(_catcher != ball.playerCatcher) {
            ball.CatchBall(_catcher);
        }

    }

    /// <summary>
    /// True when grounded, or when a downward ray of (height / 2) × slopeForceRayLength hits a
    /// surface whose normal is not straight up; flat ground below an airborne player gives false.
    /// </summary>
    private bool OnSlope()
    {
        if (controller.isGrounded) return true;
        RaycastHit hit;

        if (Physics.Raycast(transform.position, Vector3.down, out hit, (controller.height / 2) * slopeForceRayLength))
            if (hit.normal != Vector3.up)
                return true;
        return false;
    }

    public void Slide()
    {
        controller.center = slideCenter;
        controller.height = 1;
    }

    public void EndSlide() {
        isSliding = false;
        anim.SetBool("isSliding", isSliding);

        controller.center = defaultCenter;
        controller.height = 2.6f;
    }

    /// <summary>
    /// Started only on the owner. It counts down frame by frame from timerRespawn, then tells every
    /// client to respawn this player.
    /// </summary>
    private IEnumerator RespawnTimerCoroutine() {

        timerRespawnCurrent = timerRespawn;

        while(timerRespawnCurrent > 0) {
            timerRespawnCurrent -= Time.deltaTime;
            yield return null;
        }

        timerRespawnCurrent = 0;

        photonView.RPC("CmdRespawnSportsman", RpcTarget.All);
    }

    /// <summary>
    /// Runs on the master client: it fires the ball with the owner's velocity, releases it, clears
    /// the link, then tells all clients, which skip the master, to do the same.
    /// </summary>
    [PunRPC]
    private void CmdShotBall(Vector3 velocity)
    {
        if(ballChild == null)
        {
            Debug.LogError("NoBall");
            return;
        }
            
        Debug.Log("CmdShotBall");
        ballChild.Fire(velocity);
        ballChild.ReleaseBall();
        ballChild = null;
        photonView.RPC("RpcShotBall", RpcTarget.All);

        soundPlayer.StartLaunchingBall();
    }

    /// <summary>
    /// Each Start/End pair below sets its flag and returns early when the flag already has that
    /// value, so duplicate broadcasts change nothing.
    /// </summary>
    [PunRPC]
    private void CmdStartBoosted()
    {
        if(boosted == true)
            return;
        
        boosted = true;
    }

    [PunRPC]
    private void CmdEndBoosted()
    {
        if(boosted == false)
            return;
        
        boosted = false;
    }

    [PunRPC]
    private void CmdStartSlide()
    {
        if(isSliding == true)
            return;
        
        isSliding = true;
        anim.SetBool("isSliding", isSliding);

        Slide();
    }

    [PunRPC]
    private void CmdEndSlide()
    {
        if(isSliding == false)
            return;
        
        EndSlide();
    }

    [PunRPC]
    private void CmdStartTackle()
    {
        if(tackle == true)
            return;

        tackle = true;
        anim.SetBool("tackle", tackle);
    }

    [PunRPC]
    private void CmdEndTackle()
    {
        if(tackle == false)
            return;

        tackle = false;
        anim.SetBool("tackle", tackle);
        // 5.1 is just above the speed of 5 that the tackle check needs.
        forwardVelocity = 5.1f;
    }

    [PunRPC]
    private void CmdEndTackleRugbyman()
    {
        if(tackleRugbyman == false)
            return;

        tackleRugbyman = false;
        anim.SetBool("tackleRugbyman", tackleRugbyman);
    }

    [PunRPC]
    private void CmdStartDodge()
    {
        if(isDodging == true)
            return;
        
        isDodging = true;
    }

    [PunRPC]
    private void CmdEndDodge()
    {
        if(isDodging == false)
            return;
        
        isDodging = false;
    }

    [PunRPC]
    private void CmdStartStun()
    {
        // The guard also keeps the tackle sound from playing twice for one stun.
        if(stunned == true)
            return;
        
        forwardVelocity = 0f;
        lastMove = Vector3.zero;
        stunned = true;
        inDash = false;
        anim.SetBool("getTackled", stunned);

        soundPlayer.StartPrendUnTackle();
    }

    [PunRPC]
    private void CmdEndStun()
    {
        if(stunned == false)
            return;
        
        stunned = false;
    }

    [PunRPC]
    private void CmdUseSkill()
    {
        if(skill != null)
            skill.UseActif();
    }

    [PunRPC]
    private void CmdStopSkill()
    {
        if(skill != null)
            skill.StopActif();
    }

    [PunRPC]
    private void RpcShotBall()
    {
        // The master already released and cleared the ball in CmdShotBall.
        if(PhotonNetwork.IsMasterClient)
            return;
        
        soundPlayer.StartLaunchingBall();
        ballChild.ReleaseBall();
        ballChild = null;
    }

    [PunRPC]
    public void SetPositionRotation(Vector3 _pos, Quaternion _rot)
    {
        // The controller is disabled while the transform is set directly, because an enabled
        // CharacterController would keep its old position.
        controller.enabled = false;
        transform.position = _pos;
        transform.rotation = _rot;
        controller.enabled = true;
    }

    /// <summary>
    /// Runs on the master client on the tackled player's object; the checks are repeated because
    /// the victim's state may have changed since the trigger fired.
    /// </summary>
    [PunRPC]
    public void CmdTacklePlayer(int _idPlayer)
    {
        if (isDodging == false && stunned == false && playermanager.state == PlayerManager.State.None)
        {
            PhotonView player = PhotonView.Find(_idPlayer);
            SportsMan sp = player.GetComponent<SportsMan>();

            // Sends the tackler's new hit count as an absolute value, one more than the master's
            // copy, so every client stores the same number.
            player.RPC("CmdNbTackleHitUpdate", RpcTarget.All, sp.gamePlayer.nbTackleHit + 1);

            SetStun();
            if (ballChild != null)
            {
                ballChild.GetComponent<NetworkBall>().CmdLoseBall();
            }
        }
    }

    [PunRPC]
    private void CmdNbTackleHitUpdate(int nbHit)
    {
        gamePlayer.nbTackleHit = nbHit;
    }

    [PunRPC]
    private void CmdNbBaseUpdate()
    {
        gamePlayer.nbBaseCharged++;
    }

    /// <summary>
    /// Ignored unless the player is respawning. It shows the mesh, re-enables the controller and
    /// collider, and resets the camera to face along the character.
    /// </summary>
    [PunRPC]
    private void CmdRespawnSportsman()
    {
        if(!isRespawning)
            return;

        isRespawning = false;
       
        playerMesh.SetActive(true);
        controller.enabled = true;

        GetComponent<CapsuleCollider>().enabled = true;

        //Rotate player
        CinemachinePOV cinemahine = vcamFreeLook.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachinePOV>();
        cinemahine.m_HorizontalAxis.Value = transform.rotation.eulerAngles.y;
        cinemahine.m_VerticalAxis.Value = 0f;

        if (photonView.IsMine)
        {
            vcamFreeLook.SetActive(true);
        }
    }

    [PunRPC]
    private void CmdDisableSportsman(Vector3 _pos, Quaternion _rot)
    {
        // Ignored if already respawning, so a duplicate broadcast neither restarts the timer nor
        // spawns another ball.
        if(isRespawning)
            return;
            
        isRespawning = true;

        playerMesh.SetActive(false);

        soundPlayer.StartJolieMort();

        SetPositionRotation(_pos, _rot);

        // SetPositionRotation re-enables the controller, so it is disabled again here.
        controller.enabled = false;

        GetComponent<CapsuleCollider>().enabled = false;

        // Clears every action state, so nothing carries over into the respawn.
        isDodging = false;
        stunned = false;
        inDash = false;
        isSliding = false;
        tackle = false;
        landed = true;
        anim.SetBool("jumped", !landed);

        forwardVelocity = 0f;

        if (photonView.IsMine)
        {
            vcamFreeLook.SetActive(false);
            camLockBall.SetActive(false);
            NetworkGameManager.sInstance.MainCam.transform.position = NetworkGameManager.sInstance.posCamWaitRespawn.transform.position;
            NetworkGameManager.sInstance.MainCam.transform.forward = NetworkGameManager.sInstance.posCamWaitRespawn.transform.forward;

            StartCoroutine(RespawnTimerCoroutine());
        }

        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master spawns a new ball, and only if this player was carrying one.
            if (ballChild != null) 
            {
                NetworkGameManager.sInstance.SpawnBall();
            }
        }
    }
}
