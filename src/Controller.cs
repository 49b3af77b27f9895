/*
 * Moves a CharacterController each frame using one velocity vector. Its horizontal part is rebuilt
 * from input only while grounded, and its vertical part falls under gravity while airborne. Jump,
 * tackle and dodge act only on the ground, and tackle and dodge add a push through Dash. In the
 * air, a jump press against a steep surface throws the player off it, but not off a wall with the
 * same name as the last one until landing.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    private CharacterController characterController;

    public float speed = 12f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    public float rotationSpeed = 180f;
    public float timeZeroToMax = 0.2f;
    public float timeMaxToZero = 2f;
    public float forwardVelocity;
    public float verticalVelocity;
    public float accelRateSec;
    public float decelRateSec;
    public bool canWallJump = true;
    public string lastNameWall = "";
    public bool isTackling = false;
    private Vector3 moveDirection = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        characterController = GetComponent<CharacterController>();

        // These are rates in units per second per second: with the defaults, 12 / 0.2 gives 60 and
        // -12 / 2 gives -6.
        accelRateSec = speed / timeZeroToMax;
        decelRateSec = -speed / timeMaxToZero;
        forwardVelocity = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (characterController.isGrounded)
        {
            // Keeps the previous y so a vertical speed set earlier survives the rebuild; input is
            // local until TransformDirection turns it to world space.
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), moveDirection.y, Input.GetAxis("Vertical"));
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection.x *= speed;
            moveDirection.z *= speed;
            canWallJump = true;
            lastNameWall = "";
            if (Input.GetButtonDown("Jump"))
            {
                moveDirection.y = jumpSpeed;
            }

            // Tackle needs the vertical axis at exactly 1, so a partial stick push does not count.
            if(Input.GetButtonDown("Tackle") && Input.GetAxis("Vertical") == 1)
            {
                isTackling = true;
                Dash(speed * 2, 0);
            }
            else
            {
                isTackling = false;
            }

            // Dodge uses GetButton, so the sideways push is added again on every grounded frame
            // the button is held.
            if (Input.GetButton("Dodge") && Input.GetAxis("Horizontal") == 1)
            {
                Dash(2f, 1);
            }
            else if (Input.GetButton("Dodge") && Input.GetAxis("Horizontal") == -1)
            {
                Dash(2f, -1);
            }
        }
        else
        {
            moveDirection.y -= gravity * Time.deltaTime;
        }
        characterController.Move(moveDirection * Time.deltaTime);
        transform.Rotate(new Vector3(0f, Input.GetAxis("Mouse X"), 0f) * Time.deltaTime * rotationSpeed);
    }

    /// <summary>
    /// Adds a horizontal push along local forward (0), right (1) or left (-1); other axe values do
    /// nothing. The factor ln(1 + dt) / dt is near 1 for short frames: at dt = 0.02 it is about
    /// 0.99, so Dash(24, 0) adds about 23.8 units/s forward.
    /// </summary>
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

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // A normal with y below 0.1 is a wall or overhang rather than floor, and the jump press
        // must land in the same frame as the contact.
        if (!characterController.isGrounded && hit.normal.y < 0.1f && Input.GetButtonDown("Jump") && canWallJump)
        {
            if (lastNameWall != hit.gameObject.name)
            {
                Debug.DrawRay(hit.point, hit.normal, Color.red, 5f);
                moveDirection = hit.normal * speed;
                moveDirection.y = jumpSpeed;
                lastNameWall = hit.gameObject.name;
                // bounce back
            }
            Debug.DrawRay(transform.position, moveDirection, Color.blue, 5f);
        }
    }
}
