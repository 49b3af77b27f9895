/*
 * Drives a CharacterController with a fixed-speed horizontal move and a separate vertical
 * velocity. On the ground the move comes from local input, while in the air last frame's move is
 * reused, so the heading and speed carry over. Each frame the horizontal part is normalized and
 * scaled by speed, and the vertical velocity is put into y. The result is passed to Move and
 * stored in lastMove.
 */
using UnityEngine;

public class HOTDAMN : MonoBehaviour
{
    private CharacterController controller;
    public float speed = 6.0f;
    public float maxspeed = 8f;
    public float jumpSpeed = 8.0f;
    public float jumpMaxSpeed = 15.0f;
    public float rotationSpeed = 30f;
    public float gravity = 20.0f;

    public float currentSpeed;
    public float currentjumpSpeed;

    private Vector3 moveDirection = Vector3.zero;
    public Vector3 lastMove;
    public float verticalVelocity;

    public Animator anim;

    public float maxSpeedWalk = 10f;
    private float accelRateSecWalk;
    public float timeZeroToMax = 1f;

    private float forwardVelocity;

    public float turnSpeed = 10f;
    private Vector3 targetDirection;
    private Quaternion freeRotation;
    public bool useCharacterForward = false;

    private Vector2 input;

    private Camera mainCamera;

    private float turnSpeedMultiplier;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        accelRateSecWalk = maxSpeedWalk / timeZeroToMax;
        mainCamera = Camera.main;
        controller = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        moveDirection = transform.TransformDirection(moveDirection);

        if (controller.isGrounded)
        {
            currentSpeed = speed;
            if (Input.GetAxis("Vertical") != 0)
            {
                // Any nonzero vertical input sends the full speed value to the animator, and
                // anything else sends 0, so pure sideways movement shows as standing.
                anim.SetFloat("velocity", currentSpeed);
            }
            else
            {
                anim.SetFloat("velocity", 0f);
            }
            // A small downward speed while grounded keeps Move pushing into the floor rather than
            // resting exactly on it.
            verticalVelocity = -1f;
            if (Input.GetButtonDown("Jump"))
            {
                verticalVelocity = jumpSpeed;
            }
        }
        else
        {
            verticalVelocity -= gravity * Time.deltaTime;
            // lastMove holds last frame's scaled move including its vertical speed; the next lines
            // drop y and rescale, so only its direction is kept.
            moveDirection = lastMove;
        }

        moveDirection.y = 0;
        moveDirection.Normalize();

        // The dash is added before scaling by speed, so it is multiplied too: with defaults and
        // forward input, (1 + 12 × 0.99) × 6 gives about 77 units/s that frame.
        if (Input.GetButtonDown("Tackle"))
        {
            Dash(speed*2, 0);
        }
        moveDirection *= speed;
        moveDirection.y = verticalVelocity;

        controller.Move(moveDirection * Time.deltaTime);

        // Unity calls OnControllerColliderHit during Move, so a wall reflection made there is what
        // gets stored here and reused while airborne.
        lastMove = moveDirection;

        transform.Rotate(new Vector3(0f, Input.GetAxis("Mouse X"), 0f) * Time.deltaTime * rotationSpeed);
    }

    public virtual void UpdateTargetDirection()
    {
        if (!useCharacterForward)
        {
            turnSpeedMultiplier = 1f;
            // Camera forward is flattened so looking up or down does not tilt the target
            // direction.
            var forward = mainCamera.transform.TransformDirection(Vector3.forward);
            forward.y = 0;

            //get the right-facing direction of the referenceTransform
            var right = mainCamera.transform.TransformDirection(Vector3.right);

            //determine the direction the player will face based on input and the referenceTransform's right and forward directions
            targetDirection = input.x * right + input.y * forward;
        }
        else
        {
            turnSpeedMultiplier = 0.2f;
            var forward = transform.TransformDirection(Vector3.forward);
            forward.y = 0;

            //get the right-facing direction of the referenceTransform
            var right = transform.TransformDirection(Vector3.right);

            // Abs keeps the target in front of the character even for backward input.
            targetDirection = input.x * right + Mathf.Abs(input.y) * forward;
        }
    }

    public void Sliding()
    {
        anim.SetBool("isSliding", false);
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if(!controller.isGrounded && hit.normal.y < 0.1f && Input.GetButtonDown("Jump"))
        {
            Debug.DrawRay(hit.point, hit.normal, Color.red, 1.25f);
            verticalVelocity = jumpSpeed * 1.5f;
            // Reflects the move about the wall normal, d - 2(d·n)n: a move of (-6,0,0) into a wall
            // with normal (1,0,0) becomes (6,0,0); the vertical boost, 12 with defaults, applies
            // from the next frame.
            moveDirection -= 2f * Vector3.Dot(moveDirection, hit.normal) * hit.normal;
        }
    }

    public void Dash(float _dashDistance, int axe)
    {
        switch (axe)
        {
            default:
                break;
            case -1:
                moveDirection += Vector3.Scale(-transform.right, _dashDistance * new Vector3((Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime), 0, (Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                break;
            case 0:
                moveDirection += Vector3.Scale(transform.forward, _dashDistance * new Vector3((Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime), 0, (Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                break;
            case 1:
                moveDirection += Vector3.Scale(transform.right, _dashDistance * new Vector3((Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime), 0, (Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                break;
        }

    }
}
