/*
 * Runs a NavMesh-steered tutorial bot. Each CustomUpdate picks a behaviour from aiManager.stateAI:
 * enemy, teammate or free try. That behaviour sets `target` and may claim, tackle for or shoot the
 * shared Bounce ball. The update then runs the tackle cooldown, retunes speed near off-mesh links,
 * steers the agent to `target` and feeds the animator. Ball ownership goes only through
 * Bounce.CheckIfPlayerHasBall and SetPlayerHasBall, and aiManager.canTackle is both the tackle
 * permission and the cooldown switch. CustomAwake must run first, since every later step uses the
 * references it caches.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

public class AiAgent : UnitsTuto
{
    /// <summary>
    /// Its lightSystem is switched on when the base is usable again and off once this agent charges
    /// the ball there.
    /// </summary>
    public GoalCollider chargingBase;
    private Score score;
    private GameObject player;
    private OffMeshLink[] offMeshLink;
    private TutorialsManager tutoManager;
    /// <summary>
    /// Passed to SetDestination each CustomUpdate while non-null; pointing it at this transform
    /// makes the agent hold its position.
    /// </summary>
    Transform target;
    Transform targetBall;

    [SerializeField] Transform targetGoal;
    [SerializeField] Transform goalPoint;
    [SerializeField] Transform targetBaseCharge;
    [SerializeField] Transform rightPlateformGoal;

    [SerializeField] Transform nextWaitPoint;
    public Transform linkEnd;
    public Transform center;
    private NavMeshAgent agent;
    private float extraRotationSpeed;
    /// <summary>
    /// Counts down only while canTackle is false and the agent lacks the ball. It starts at 1, so
    /// the first tackle is allowed after about 1 s, and each later cooldown restarts from 3.
    /// </summary>
    private float timerTackle=1f;
    /// <summary>
    /// In the enemy state, marks that a carry run toward the charging base has begun; it is cleared
    /// after the shot or when the ball is not held.
    /// </summary>
    private bool haveStartingProcess;
    private bool groundedAi = true;
    public float timer;
    /// <summary>
    /// Seconds spent without the ball in the teammate and free-try states; a chase starts only past
    /// 1 s, and the count resets while holding.
    /// </summary>
    public float timerTryBall;

    
    
    /// <summary>
    /// Uses FindObjectOfType, so it expects exactly one Bounce, PlayerTuto, GoalCollider, Score and
    /// TutorialsManager in the scene, and it always starts the agent in the Enemies state.
    /// </summary>
    public override void CustomAwake()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        bounce = FindObjectOfType<Bounce>();
        tutoManager = FindObjectOfType<TutorialsManager>();
        aiManager.stateAI = AIManager.StateAITuto.Enemies;
        targetBall = bounce.gameObject.transform;
        player = FindObjectOfType<PlayerTuto>().gameObject;
        target = targetBall;
        chargingBase = FindObjectOfType<GoalCollider>();
        offMeshLink = FindObjectsOfType<OffMeshLink>();
        score = FindObjectOfType<Score>();
    }
    
    /// <summary>
    /// When the agent neither holds the ball nor is stunned, it heads for the ball and claims it
    /// within 1.5 units. Every path clears canTackle, so holding the ball pins the cooldown in
    /// CustomUpdate at 3.
    /// </summary>
    private void TryGetBall()
    {
        if (!bounce.CheckIfPlayerHasBall(gameObject)&&!stunned)
        {
            target = targetBall;
            if (Vector3.Distance(transform.position, targetBall.position) <= 1.5f)
            {
                bounce.SetPlayerHasBall(gameObject);
                aiManager.canTackle = false;
                
            }
        }
        else
        {
            aiManager.canTackle = false;
        }
    }

    /// <summary>
    /// A player tackle landing within 1.5 units stuns and stops the agent, gives the ball to the
    /// player with its charge reset, and lets the player use the charging base. Clearing hasTackle
    /// makes one tackle apply once.
    /// </summary>
    private void CheckReactionTackle()
    {
        if (player.GetComponent<PlayerTuto>().hasTackle&&
            Vector3.Distance(transform.position, player.transform.position) <= 1.5f && !stunned)
        {
            
            stunned = true;
            
            agent.speed = 0;
            agent.isStopped = true;
            // Targeting its own transform keeps later SetDestination calls from moving the stunned
            // agent.
            target = this.transform;
            player.GetComponent<PlayerTuto>().hasTackle = false;
            bounce.BallLost();
            aiManager.canTackle = false;
            bounce.SetPlayerHasBall(player);
            bounce.chargeBall = 0;
            player.GetComponent<PlayerTuto>().canChargingBase = true;
            // The base light comes back only when the current tutorial is named tutoFreeTry or
            // GetTutoState reports it.
            if (tutoManager.currentTutorial.m_name == "tutoFreeTry" || tutoManager.GetTutoState("tutoFreeTry"))
            {
                chargingBase.lightSystem.SetActive(true);
            }
            tackle = false;
            
        }
    }

    /// <summary>
    /// There are three branches by holder: this agent carries the ball along a scripted route, the
    /// player holds it and is tackled, or the ball is loose and gets chased.
    /// </summary>
    private void OnStateEnemy()
    {
        CheckReactionTackle();
        if (bounce.CheckIfPlayerHasBall(gameObject))
        {
              
            aiManager.canTackle = false;
            // GoToChargingBase runs only on the first held frame, which sets the route's first
            // target.
            if (!haveStartingProcess)
            {
                this.GoToChargingBase();
                haveStartingProcess = true;
            }

            // These checks run every frame, so `target` steps through a chain: the base (within 1
            // unit), then rightPlateformGoal (within 1), then goalPoint. Within 2 units of
            // goalPoint the agent shoots at targetGoal.
            if (haveStartingProcess)
            {
                
                if (Vector3.Distance(transform.position, targetBaseCharge.position) <= 1.0f )
                {
                    
                    target = rightPlateformGoal;
                }

                if (Vector3.Distance(transform.position, rightPlateformGoal.position) < 1f)
                {
                    target = goalPoint;
                    
                }
                
                    if (Vector3.Distance(transform.position, goalPoint.position) <= 2f)
                    {
                        transform.LookAt(targetGoal);
                        bounce.FireTarget(targetGoal.position);
                        bounce.ReleaseBall();
                        aiManager.isShooter = true;
                        aiManager.playerManager.isShooter = false;
                        // Clearing the flag lets the next possession restart the route from the
                        // base.
                        haveStartingProcess = false;
                    
                    }

            }
        }
        else if (bounce.CheckIfPlayerHasBall(player))
        {
            if (bounce.chargeBall == 0)
            {
                player.GetComponent<PlayerTuto>().canChargingBase = true;
            }
            // Within 1.5 units and with the tackle ready, the tackle succeeds unless the player is
            // dodging left or right.
            if (Vector3.Distance(transform.position, player.transform.position)< 1.5f&&aiManager.canTackle)
            {
                if (!player.GetComponent<PlayerTuto>().dodgeRight && !player.GetComponent<PlayerTuto>().dodgeLeft)
                {
                    tackle = true;
                    aiManager.canTackle = false;
                    bounce.SetPlayerHasBall(gameObject);
                    bounce.chargeBall = 0;
                    player.GetComponent<PlayerTuto>().isSliding = false;
                    player.GetComponentInParent<UnitsTuto>().SetStun();
                }
                else if(player.GetComponent<PlayerTuto>().dodgeRight||player.GetComponent<PlayerTuto>().dodgeLeft)
                {
                    // A dodged tackle leaves the ball with the player and sets failedTackle;
                    // clearing canTackle restarts the cooldown.
                    aiManager.canTackle = false;
                    aiManager.failedTackle = true;
                    bounce.SetPlayerHasBall(player);
                }
            }
            else if (Vector3.Distance(transform.position, player.transform.position) > 1.5f&&(aiManager.canTackle||player.GetComponent<PlayerTuto>().dodgeRight||player.GetComponent<PlayerTuto>().dodgeLeft))
            {
                TryGetBall();
            }
            haveStartingProcess = false;
                    
        }
        else
        {
            TryGetBall();
                      
            haveStartingProcess = false;
        }
       
        
        
    }
    
    /// <summary>
    /// While holding, the agent stands still facing the player and passes to the player's
    /// playerCenter after more than 0.5 s. While the player holds the ball, it waits facing them. A
    /// loose ball is chased after 1 s, and only if the agent is closer to it than the player.
    /// </summary>
    void OnStateTeamMate()
    {
        if (bounce.CheckIfPlayerHasBall(gameObject))
        {
            timerTryBall = 0;
            target = transform;
            timer+=Time.deltaTime;
            
            transform.LookAt(player.transform);
                    
            anim.SetBool("isAiming",true);
            // At 60 fps, deltaTime is about 0.0167, so the pass fires on roughly the 31st frame.
            if (timer > 0.5f)
            {
                timer = 0;
                anim.SetBool("Shoot",true);
                bounce.FireTarget(player.GetComponent<PlayerTuto>().playerCenter.position);
                bounce.ReleaseBall();
                aiManager.isShooter = true;
                aiManager.playerManager.isShooter = false;
               
            }
        }
        else if(bounce.CheckIfPlayerHasBall(player))
        {
                    
            transform.LookAt(player.transform);
            target = transform;
        }
        else
        {
            timerTryBall+=Time.deltaTime;
            if (timerTryBall > 1f)
            {
                if (Vector3.Distance(transform.position, targetBall.position) <
                    Vector3.Distance(player.transform.position, targetBall.position))
                {
                    TryGetBall();

                }
                else
                {
                    target = transform;
                }
            }
        }
    }

    /// <summary>
    /// Each call made within 1 unit of the base adds 1 to chargeBall, starts the ball's charging
    /// effect with team 0 and turns the base light off.
    /// </summary>
    void GoToChargingBase()
    {
        target = targetBaseCharge;
        if (Vector3.Distance(transform.position, targetBaseCharge.position) < 1.0f )
        {
            bounce.chargeBall ++ ;
            GetComponentInParent<UnitsTuto>().ball.GetComponent<Tuto_Ball_FX>().ActivateCharging(0);
            chargingBase.lightSystem.SetActive(false);
        }
    }

    /// <summary>
    /// This is the enemy logic without the scripted route. With charge 0 the agent goes to the
    /// base; otherwise it goes to goalPoint and shoots within 2 units. Once score.isEndOfMatch is
    /// set, the agent only stops.
    /// </summary>
    void OnStateFreeTry()
    {
        CheckReactionTackle();
        if (!score.isEndOfMatch)
        {
            agent.isStopped = false;
            if (bounce.CheckIfPlayerHasBall(gameObject))
            {
                timerTryBall = 0;
                // The charge is read from the ball reached through the parent UnitsTuto, not from
                // the cached bounce.
                if (gameObject.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall == 0)
                {
                    this.GoToChargingBase();
                }
                else
                {
                    target = goalPoint;
                }
                    
                
               

                if (Vector3.Distance(transform.position,goalPoint.position )<= 2f&&
                    gameObject.GetComponentInParent<UnitsTuto>().ball.GetComponent<Bounce>().chargeBall > 0)
                {
                    anim.SetBool("isAiming",true);
                    anim.SetBool("Shoot",true);
                    transform.LookAt(targetGoal);
                    bounce.FireTarget(targetGoal.position);
                    bounce.ReleaseBall();
                    aiManager.isShooter = true;
                    aiManager.playerManager.isShooter = false;
               
                }
            }
            else if(bounce.CheckIfPlayerHasBall(player))
            {
                anim.SetBool("isAiming",false);
                if (Vector3.Distance(transform.position, player.transform.position) < 1.5f&& aiManager.canTackle)
                {
                    if (!player.GetComponent<PlayerTuto>().dodgeRight && !player.GetComponent<PlayerTuto>().dodgeLeft)
                    {
                        tackle = true;
                        aiManager.canTackle = false;
                        bounce.SetPlayerHasBall(gameObject);
                        bounce.chargeBall = 0;
                        // A successful tackle resets the charge to 0, so the base light is turned
                        // back on for the next charge.
                        chargingBase.lightSystem.SetActive(true);
                        player.GetComponentInParent<UnitsTuto>().SetStun();
                        player.GetComponent<PlayerTuto>().canChargingBase = true;
                    }
                    else
                    {
                        // Even a dodged tackle sets `tackle`, so the tackle animation still plays.
                        tackle = true;
                        aiManager.canTackle = false;
                        aiManager.failedTackle = true;
                        bounce.SetPlayerHasBall(player);
                    }
            
                }
                else if (Vector3.Distance(transform.position, player.transform.position) > 1.5f && aiManager.canTackle)
                {
                    this.TryGetBall();
                }
            }
            else
            {
                anim.SetBool("isAiming",false);
                // The ball is loose here: the agent chases it only after 1 s, and the base stays
                // lit.
                timerTryBall+=Time.deltaTime;
                if (timerTryBall > 1f)
                {
                    this.TryGetBall();
                }
                chargingBase.lightSystem.SetActive(true);
                
            }
        }
        else
        {
            agent.isStopped = true;
        }
    }

    /// <summary>
    /// `tackle` is only ever set true in this method; hasBall mirrors ownership each frame.
    /// </summary>
    private void PlayAnim()
    {
        anim.SetFloat("velocity", agent.velocity.magnitude);
        if (tackle)
        {
            anim.SetBool("tackle", true);
        }

        anim.SetBool("isGrounded", groundedAi);
        anim.SetBool("getTackled", stunned);
        if (bounce.CheckIfPlayerHasBall(gameObject))
        {
            anim.SetBool("hasBall", true);
        }
        else
        {
            anim.SetBool("hasBall", false);
        }

        
    }

    /// <summary>
    /// For each link, being within 1 unit of its start clears groundedAi. Upward velocity above 0.1
    /// slows the agent to speed 3 and acceleration 5 and sets the jump animation; otherwise it is
    /// grounded at 7 and 15.
    /// </summary>
    private void CheckJumpingZone()
    {
        for (int i = 0; i < offMeshLink.Length; i++)
        {
            if (Vector3.Distance(agent.transform.position, offMeshLink[i].startTransform.position) < 1.0f)
            {
                groundedAi = false;
            }

            if (agent.velocity.y > 0.1f)
            {
                agent.speed = 3f;
                agent.acceleration = 5f;
                anim.SetBool("jumped", true);
            }
            else
            {
                groundedAi = true;
            }

            if (groundedAi)
            {
                agent.speed = 7.0f;
                agent.acceleration = 15;
            }
        }
    }

    public override void CustomUpdate()
    {
        switch (aiManager.stateAI)
        {
            case AIManager.StateAITuto.Enemies :
                this.OnStateEnemy();
                break;
           case AIManager.StateAITuto.TeamMate :
               this.OnStateTeamMate();
               break;
           case AIManager.StateAITuto.FreeTry :
               this.OnStateFreeTry();
               break;
        }
        
      
        // Example: with timerTackle at 1 and canTackle false, it reaches 0 after about 1 s,
        // canTackle turns true and the timer resets to 3, so the next cooldown lasts 3 s.
        if (aiManager.canTackle == false && !bounce.CheckIfPlayerHasBall(gameObject))
        {
            timerTackle -= Time.deltaTime;
            if (timerTackle <= 0)
            {
                timerTackle = 3;
                aiManager.canTackle = true;
            }
        }
        else if (bounce.CheckIfPlayerHasBall(gameObject))
        {
            timerTackle = 3;
            aiManager.canTackle = false;
        }
        CheckJumpingZone();
        // In basketball mode, failedTackle is overwritten every frame with the player's
        // activSkill.
        if (aiManager.playerManager.typeSport == PlayerManager.TypeSports.Basketball)
        {
            aiManager.failedTackle = aiManager.playerManager.activSkill;
        }

        if (target != null)
        {
            // This runs after CheckJumpingZone, so speed is back at 7 whenever a target exists.
            agent.speed = 7;
            agent.SetDestination(target.position);
        }

        PlayAnim();
    }
}
