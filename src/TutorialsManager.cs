/*
 * Runs a step-by-step in-game tutorial. Awake builds a list of named Tutorial entries, and Start
 * fills in their texts for the chosen language and starts at tutoMoves. Update then polls the
 * current entry's check every frame. When a check passes, CheckTutos marks that entry done by name
 * and moves currentTutorial to a fixed next entry or to noTuto; noTuto hides the panel until a
 * trigger zone calls SetCurrentTuto. Several checks latch private flags, so progress holds after
 * the input stops, and the door opens once the move, slide and jump flags are latched and
 * tutoShoot is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialsManager : MonoBehaviour
{
    [Header("Map")]
    public UnitsTuto player;
    public Bounce ball;
    public Tutorial currentTutorial;
    public bool allTutoSucceeded;
    private GameManag gameManager;
    public GameObject doorToOpen;

    [Header("Texts")]
    public GameObject panel;
    public Text currentTutoText;
    public Text toCompleteText;
    public Text timerText;
    public string chosenLanguage;

    [Header("AI")]
    public GameObject AiPrefab;
    public Transform SpawnAi;
    public GameObject IAtuto;
    public PlayerManager playerManager;

    /// <summary>
    /// These values follow the list order for the first ten entries only; the list also holds
    /// tutoCheckBasics, between tutoFreeTry and noTuto, which has no member here.
    /// </summary>
    public enum Tutos
    {
        tutoMoves, //0
        tutoBall,
        tutoSlide,
        tutoJump,  //3
        tutoCharge,
        tutoEnemy, //5
        tutoTeamMates,
        tutoSkills,//7
        tutoShoot,
        tutoFreeTry,//9
        noTuto //10
    }
    [Header("ToCheck")]
    private bool forward;
    private bool left;
    private bool backward;
    private bool right;
    private bool checkMoves;
    private bool slided;
    public JumpCollider jumpCollider;
    private bool succeededJump;
    public GoalCollider goalCollider;
    public bool charged;
    
    /// <summary>
    /// Seconds the player has held the ball without a break during tutoEnemy; it resets to 0
    /// whenever the player loses the ball.
    /// </summary>
    private float hasBall_timer;
    public float hasToKeepBall_timer = 15f;
    public bool showBallTimer;
    public bool keptTheBall;

    /// <summary>
    /// Record the pass sequence (player, then AI, then player again) for tutoTeamMates.
    /// </summary>
    public GameObject currentCatcher;
    public GameObject newCatcher;
    public GameObject finalCatcher;
    public bool passTheBallDone;

    private bool skillShown;
    private bool skillUsed;
    public bool scoreAGoal;
    bool firstTryTutoShoot = true;
    private bool basicsChecked;

    [Header ("Tutorials")]
    public List<Tutorial> tutorials = new List<Tutorial>();

    public GameObject Hologram;
    private SoundDoor soundDoor;
    public GoalCollider chargingBase;

    private void Awake()
    {
        chargingBase.lightSystem.SetActive(false);
        var tutoMoves = new Tutorial
        {
            m_name = "tutoMoves"
        };
        var tutoBall = new Tutorial
        {
            m_name = "tutoBall"
        };
        var tutoSlide = new Tutorial
        {
            m_name = "tutoSlide"
        };
        var tutoJump = new Tutorial
        {
            m_name = "tutoJump"
        };
        var tutoCharge = new Tutorial
        {
            m_name = "tutoCharge"
        };
        var tutoEnemy = new Tutorial
        {
            m_name = "tutoEnemy"
        };
        var tutoTeamMates = new Tutorial
        {
            m_name = "tutoTeamMates"
        };
        var tutoSkills = new Tutorial
        {
            m_name = "tutoSkills"
        };
        var tutoShoot = new Tutorial
        {
            m_name = "tutoShoot"
        };
        var tutoFreeTry = new Tutorial
        {
            m_name = "tutoFreeTry"
        };
        var tutoCheckBasics = new Tutorial
        {
            m_name = "tutoCheckBasics"
        };
        var noTuto = new Tutorial
        {
            m_name = "noTuto"
        };

        // Entries are looked up by name, never by index, so this order only matters where Find
        // matches a partial name.
        tutorials.Add(tutoMoves);
        tutorials.Add(tutoBall);
        tutorials.Add(tutoSlide);
        tutorials.Add(tutoJump);
        tutorials.Add(tutoCharge);
        tutorials.Add(tutoEnemy);
        tutorials.Add(tutoTeamMates);
        tutorials.Add(tutoSkills);
        tutorials.Add(tutoShoot);
        tutorials.Add(tutoFreeTry);
        tutorials.Add(tutoCheckBasics);
        tutorials.Add(noTuto);
    }
    private void Start()
    {
        Cursor.visible = false; //on cache le curseur
        
        // The language code is matched below against each text set's "language" key.
        chosenLanguage = Toolbox.Instance.Get<LanguageManager>().gameLanguage; //on récupère avec le system instancializer tout ce qu'il contient 

        playerManager = FindObjectOfType<PlayerManager>();

        gameManager = Toolbox.Instance.Get<GameManag>(); //on récupère le bon manager
        gameManager.gameState = GameManag.GameState.Tutorials;

        player = FindObjectOfType<UnitsTuto>();

        // Each matching text set supplies two strings per tutorial: one under the tutorial's name
        // and one under "complete" plus that name. If several sets match, the last one wins.
        foreach (var item in Toolbox.Instance.Get<LanguageManager>().datas["texts"])
        {
            var texts = item.Value;

            if (chosenLanguage == texts["language"])
            {
                foreach (var tutorial in tutorials)
                {
                    tutorial.m_text = texts[tutorial.m_name];
                    tutorial.m_toComplete = texts["complete" + tutorial.m_name];
                }
            }
        }

        

        // Find returns the first entry whose name contains the given text.
        currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoMoves"));

        if (currentTutoText != null)
        {
            currentTutoText.text = currentTutorial.m_text;
        }

        if (toCompleteText != null)
        {
            toCompleteText.text = currentTutorial.m_toComplete;
        }

        if (timerText != null)
        {
            timerText.enabled = false;
        }

        // With this inspector flag set, every entry is marked done and the tutorial jumps straight
        // to the free-try step.
        if (allTutoSucceeded)
        {
            foreach (var tutorial in tutorials)
            {
                tutorial.m_done = true;
            }

            currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoFreeTry"));
            currentTutoText.text = currentTutorial.m_text;
            toCompleteText.text = currentTutorial.m_toComplete;
        }

        soundDoor = FindObjectOfType<SoundDoor>();
    }
    private void Update()
    {
        // CheckForBasicValidation runs every frame whatever the current step is, so the door can
        // open while another step is showing.
        CheckTutos();
        CheckForBasicValidation();

        // Disable / Enable
        if (currentTutorial == tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto")))
        {
            // The panel is hidden only while the current entry is noTuto.
            panel.SetActive(false);
        }
        else
        {
            panel.SetActive(true);
        }        
    }


    private void CheckTexts()
    {
        foreach (var tuto in tutorials)
        {
            Debug.Log(tuto.m_name + "  " + tuto.m_text + "\n" + tuto.m_toComplete);
        }
    }

    /// <summary>
    /// Check_Enemy only counts time while showBallTimer is true.
    /// </summary>
    public void LaunchTimer()
    {
        showBallTimer = true;
        timerText.enabled = true;
    }

    /// <summary>
    /// The spawned AI is kept in IAtuto, which Check_TeamMates reads. The AI must exist before the
    /// teammate step runs.
    /// </summary>
    public void LaunchIA()
    {
        IAtuto = Instantiate(AiPrefab, SpawnAi.position, SpawnAi.rotation);
    }
    /// <summary>
    /// Matches the exact name and returns false for an unknown name.
    /// </summary>
    public bool GetTutoState(string _string)
    {
        foreach (var item in tutorials)
        {
            if (item.m_name == _string)
            {
                return item.m_done;
            }
        }

        return false;
    }
    /// <summary>
    /// Marks every entry with this exact name done; an unknown name changes nothing.
    /// </summary>
    public void SetTutoState(string _string)
    {
        foreach (var item in tutorials)
        {
            if (item.m_name == _string)
            {
                item.m_done = true;
            }
        }
    }

    /// <summary>
    /// Uses a contains-match, unlike the exact match in GetTutoState and SetTutoState. A name with
    /// no match leaves currentTutorial null before the text lines read it.
    /// </summary>
    public void SetCurrentTuto(string _nameTuto)
    {
        currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains(_nameTuto));

        currentTutoText.text = currentTutorial.m_text;
        toCompleteText.text = currentTutorial.m_toComplete;
    }

    /// <summary>
    /// Steps that end in noTuto wait for a trigger zone to choose the next step. The chained steps
    /// run tutoBall to tutoCharge to tutoShoot, and tutoEnemy to tutoTeamMates to tutoSkills to
    /// tutoFreeTry.
    /// </summary>
    private void CheckTutos()
    {
        if (currentTutorial.m_name == "tutoMoves")
        {
            if (Check_Moves())
            {
                SetTutoState("tutoMoves");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }

        }
        else if (currentTutorial.m_name == "tutoBall")
        {
            if (Check_HasBall())
            {
                SetTutoState("tutoBall");
                currentTutorial = tutorials.Find((Tutorial tutorial) =>tutorial.m_name.Contains("tutoCharge"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }

        }
        else if (currentTutorial.m_name == "tutoSlide")
        {
            if (Check_Slided())
            {
                SetTutoState("tutoSlide");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else if (currentTutorial.m_name == "tutoJump")
        {
            // The jump collider is enabled only while this step is current; the final else branch
            // disables it again.
            jumpCollider.gameObject.SetActive(true);
            if (Check_Jumped())
            {

                SetTutoState("tutoJump");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else if (currentTutorial.m_name == "tutoCharge")
        {
            // Check_Charged does not latch, so this step passes only on a frame when the goal
            // collider is triggered.
            if (Check_Charged())
            {
                SetTutoState("tutoCharge");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoShoot"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else if (currentTutorial.m_name == "tutoShoot")
        {
            if (Check_Shoot())
            {
                SetTutoState("tutoShoot");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else if (currentTutorial.m_name == "tutoEnemy")
        {
            if (Check_Enemy())
            {
                SetTutoState("tutoEnemy");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoTeamMates"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
                // Switching the AI's tutorial state here changes what the spawned AI does for the
                // passing step.
                Toolbox.Instance.Get<AIManager>().stateAI = AIManager.StateAITuto.TeamMate;
            }
        }
        else if (currentTutorial.m_name == "tutoTeamMates")
        {
            // The ball's charge is reset every frame during this step and the skills step.
            ball.chargeBall = 0;
            if (Check_TeamMates())
            {
                SetTutoState("tutoTeamMates");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoSkills"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else if (currentTutorial.m_name == "tutoSkills")
        {
            ball.chargeBall = 0;
            if (Check_Skills())
            {
                SetTutoState("tutoSkills");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoFreeTry"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
                Toolbox.Instance.Get<AIManager>().stateAI = AIManager.StateAITuto.FreeTry;
            }
        }
        else if (currentTutorial.m_name == "tutoFreeTry")
        {
            if (Check_FreeTry())
            {
                SetTutoState("tutoFreeTry");
                panel.SetActive(false);
            }
        }
  
        else if(currentTutorial.m_name == "tutoCheckBasics")
        {
            // The timer text is cleared unless the hold-ball timer is still running.
            if (!showBallTimer)
            {
                timerText.text = "";
            }

            if (CheckForBasicValidation())
            {
                SetTutoState("tutoCheckBasics");
                currentTutorial = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("noTuto"));
                currentTutoText.text = currentTutorial.m_text;
                toCompleteText.text = currentTutorial.m_toComplete;
            }
        }
        else
        {
            jumpCollider.gameObject.SetActive(false);
            if (!showBallTimer)
            {
                timerText.text = "";
            }
        }
    }

    /// <summary>
    /// Each direction is latched the first time its raw axis points that way, so the four presses
    /// can come in any order and on different frames.
    /// </summary>
    private bool Check_Moves()
    {
        if (Input.GetAxisRaw("Vertical") > 0)
        {
            forward = true;
        }
        if (Input.GetAxisRaw("Horizontal") < 0)
        {
            left = true;
        }
        if (Input.GetAxisRaw("Vertical") < 0)
        {
            backward = true;
        }
        if (Input.GetAxisRaw("Horizontal") > 0)
        {
            right = true;
        }

        if (forward && left && backward && right)
        {
            checkMoves = true;
        }

        return checkMoves;
    }

    /// <summary>
    /// Not latched: this is true only while the player holds the ball right now.
    /// </summary>
    private bool Check_HasBall()
    {
        if (ball != null)
        {
            if (ball.CheckIfPlayerHasBall(player.gameObject))
            {
                return true;
            }
        }

        return false;
    }

    private bool Check_Slided()
    {
        if (InputManager.XButton())
        {
            slided = true;
        }

        return slided;
    }

    /// <summary>
    /// Latched: a single frame with the jump collider triggered is enough.
    /// </summary>
    private bool Check_Jumped()
    {
        if (jumpCollider != null)
        {
            if (jumpCollider.TriggeredCollider)
            {
                succeededJump = true;
            }
        }

        return succeededJump;
    }

    private bool Check_Charged()
    {
        if (goalCollider != null)
        {
            charged = goalCollider.TriggeredCollider;
        }

        return charged;
    }

    private bool Check_Enemy()
    {
        if (showBallTimer)
        {
            hasBall_timer += Time.deltaTime;
            // Displays minutes and seconds; for example, 75.4s shows as "1 : 15".
            timerText.text = ((int)Mathf.Floor(Mathf.Abs(hasBall_timer) / 60) + " : " + (int)(Mathf.Abs(hasBall_timer) % 60));

            if (!ball.CheckIfPlayerHasBall(player.gameObject))
            {
                hasBall_timer = 0f;
            }

            // The seconds part wraps every minute, but with the default threshold of 15 the hold
            // is reached long before that. For example, holding for 15.0s gives 15 >= 15, which
            // stops the timer and sets keptTheBall.
            if ((int)(Mathf.Abs(hasBall_timer) % 60) >= hasToKeepBall_timer)
            {
                showBallTimer = false;
                timerText.enabled = false;
                keptTheBall = true;
            }
        }

        return keptTheBall;
    }

    /// <summary>
    /// The three steps must happen in order: the player holds the ball, then the AI holds it, then
    /// the player holds it again. finalCatcher can only be set after newCatcher is set.
    /// </summary>
    private bool Check_TeamMates()
    {
        if (ball.CheckIfPlayerHasBall(player.gameObject) && currentCatcher == null)
        {
            currentCatcher = player.gameObject;
        }

        if (ball.CheckIfPlayerHasBall(IAtuto.gameObject) && currentCatcher != null)
        {
            newCatcher = IAtuto.gameObject;
        }

        if (ball.CheckIfPlayerHasBall(player.gameObject) && currentCatcher != null && newCatcher != null)
        {
            finalCatcher = player.gameObject;
        }

        // The catchers are compared by object name, not by reference.
        if (newCatcher != null && finalCatcher != null && currentCatcher != null && (currentCatcher.name == player.name && newCatcher.name == IAtuto.name && finalCatcher.name == player.name))
        {
            passTheBallDone = true;
        }

        return passTheBallDone;
    }

    /// <summary>
    /// The info input must be used before the Y button counts, so pressing Y first does nothing.
    /// </summary>
    private bool Check_Skills()
    {
        if (Input.GetAxisRaw("Info") > 0)
        {
            skillShown = true;
        }

        if (InputManager.YButton() && skillShown)
        {
            skillUsed = true;
        }

        return skillUsed;
    }

    private bool Check_Shoot()
    {
        // scoreAGoal is a public field, so other code sets it when a goal is scored.
        return scoreAGoal;
    }

    private bool Check_FreeTry()
    {
        return false;
    }

    /// <summary>
    /// Needs the latched move, jump and slide flags plus tutoShoot marked done. basicsChecked then
    /// stays true. While these conditions hold, the door is hidden and StartOpenDoor is called
    /// again on every frame.
    /// </summary>
    private bool CheckForBasicValidation()
    {
        if(checkMoves && succeededJump && slided )
        {
            var tutoShootDone = tutorials.Find((Tutorial tutorial) => tutorial.m_name.Contains("tutoShoot")).m_done;

            if (tutoShootDone)
            {
                doorToOpen.SetActive(false);
                basicsChecked = true;
                soundDoor.StartOpenDoor();
            }     
        }

        return basicsChecked;
    }    
}
