/*
 * Drives a tutorial character through ICommonSkills. Most members either set flags or act as
 * animation-end callbacks that clear a state bool and copy it into the Animator. Sliding and
 * dashing change the CharacterController directly. Awake caches AIManager, Bounce and the Animator
 * before calling the virtual CustomAwake hook. Update runs CustomUpdate and then builds up throw
 * power while chargePowerThrow is set. Subclasses change behavior through the virtual CustomAwake,
 * CustomUpdate, Slide and Jump.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class UnitsTuto : MonoBehaviour, ICommonSkills
{
    public CharacterController controller;
    protected Rigidbody rb;

    public Animator anim;
    public GameObject ball;
    public GameObject ballPositionOnPlayer;

    protected bool landed = true;
    protected bool hasTackleSpeed = true;
    protected float powerthrow = 15f;

    protected AIManager aiManager;

    public bool chargePowerThrow;
    protected bool tackle;
    public bool tackleRugbyman;
    public bool dodgeLeft;
    public bool dodgeRight;

    protected Vector3 moveDirection;
    protected Bounce bounce;
    GameObject playerHitTackle;
    
    public bool dropBall;

    public float speed;

    /// <summary>
    /// Each center is half the matching capsule height (2.6 standing, 1 sliding), so the capsule
    /// bottom stays at local y 0 in both poses.
    /// </summary>
    private Vector3 defaultCenter = new Vector3(0.0f, 1.3f, 0.0f);
    private Vector3 slideCenter = new Vector3(0.0f, 0.5f, 0.0f);
    public float slideSpeed;
    public bool isSliding;
    bool slideHash = false;
    float timerSlide;
    public float timerSkill = 5f;

    public bool chargingRugbyman;

    protected bool stunned;

    public void SetTackle(bool _tackle)
    {
        tackle = _tackle;
    }

    #region CommonSkillsActions
    public virtual void CustomAwake()
    {

    }

    private void Awake()
    {
        aiManager = Toolbox.Instance.Get<AIManager>();
        bounce = FindObjectOfType<Bounce>();
        anim = GetComponent<Animator>();
        CustomAwake();
    }

    public virtual void CustomUpdate()
    {

    }

    private void Update()
    {
        CustomUpdate();

        if (chargePowerThrow)
        {
            // The clamp runs before the time-based increase, so the value can end up to
            // 15*deltaTime above 30. For example, at 30 with deltaTime 0.02 it becomes 30.3, and
            // starting from 15 it becomes 15.8.
            powerthrow = Mathf.Clamp(powerthrow + 0.5f, 15, 30);
            powerthrow += 15 * Time.deltaTime;
        }
    }

    public void Tackle()
    {
        tackle = true;
    }

    public virtual void Slide()
    {
        // Only the collider shrinks here; IsSlidingEnd restores the standing center and height and
        // clears the Animator flag.
        controller.center = slideCenter;
        controller.height = 1f;
    }

    public bool IsSlidingEnd()
    {
        isSliding = false;
        anim.SetBool("isSliding", isSliding);
        controller.center = defaultCenter;
        controller.height = 2.6f;
        return true;
    }
    public void StopAnimTackleActifRugbyman()
    {
        // Freezes the animation at the current frame while the rugby skill is active and marks the
        // rugbyman as charging.
        if (aiManager.playerManager.typeSport == PlayerManager.TypeSports.Rugby && aiManager.playerManager.activSkill)
        {
            anim.speed = 0;
            chargingRugbyman = true;
        }
    }
    public void Dash(int axe)
    {
        if (controller != null)
        {
            switch (axe)
            {
                case -1:
                    // The factor ln(1+dt)/dt stays just below 1 for small frame times; for
                    // example, dt 0.02 gives about 0.99. The dash is therefore about speed*10
                    // along the chosen axis, with y zeroed. The result is added to moveDirection,
                    // so it builds on whatever that vector already holds. Any axe other than -1, 0
                    // or 1 moves by the current moveDirection only.
                    moveDirection += Vector3.Scale(-transform.right, (speed) * 10 * (new Vector3(Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime, 0, Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                    break;
                case 0:
                    moveDirection += Vector3.Scale(transform.forward, (speed) * 10 * (new Vector3(Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime, 0, Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                    break;
                case 1:
                    moveDirection += Vector3.Scale(transform.right, (speed) * 10 * (new Vector3(Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime, 0, Mathf.Log(1f / (Time.deltaTime * 1f + 1f)) / -Time.deltaTime)));
                    break;
            }

            controller.Move(moveDirection * Time.deltaTime);
        }
    }

    public void SetStun()
    {
        stunned = true;
    }

    public void SetEndStun()
    {
        stunned = false;
        if(GetComponent<AiAgent>() != null)
        {
            // An AI-driven character's NavMeshAgent is restarted at a fixed speed of 8 when its
            // stun ends.
            GetComponent<AiAgent>().gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
            GetComponent<AiAgent>().gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 8f;
        }        
    }

    public void IsTackleEnd()
    {
        tackle = false;
        anim.SetBool("tackle", tackle);
    }
    public void IsTackleRugbymanEnd()
    {
        tackleRugbyman = false;
        anim.SetBool("tackleRugbyman", tackleRugbyman);
    }
    public bool IsDodgingRightEnd()
    {
        dodgeRight = false;
        anim.SetBool("dodgeRight", dodgeRight);
        return true;
    }

    public bool IsDodgingLeftEnd()
    {
        dodgeLeft = false;
        anim.SetBool("dodgeLeft", false);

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
    
    public bool IsLandingEnd()
    {
        landed = true;
        anim.SetBool("jumped", false);

        return true;
    }

    public void StopForwardSpeedTackle()
    {
        hasTackleSpeed = false;
    }

    public void FonctionJumpFX()
    {
    }

    public void ShootnPass()
    {
    }

    public virtual void Jump(float _jumpSpeed)
    {
        // The jump speed is passed to the shared PlayerManager rather than kept on this unit.
        Toolbox.Instance.Get<AIManager>().playerManager.jumpSpeed = _jumpSpeed;
    }
    #endregion    
}
