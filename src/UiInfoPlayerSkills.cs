/*
 * Drives the tutorial's class-selection UI. SkillSelection sets the sport type on the AIManager's
 * player manager, swaps the PlayerTuto's skill component for the matching offline skill, hides the
 * selection panel and shows the tutorial panel. Each frame, once the skills tutorial applies, the
 * Info button reopens the selection. While that panel is open the camera is disabled and the
 * cursor is freed; otherwise the camera is on and the cursor is locked and hidden. Update also
 * shows whether the active skill is running or cooling down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiInfoPlayerSkills : MonoBehaviour
{
    public Text txtTimerCooldownActif;
    public Image pointStateActif;

    public GameObject panelSelectionClass;
    public GameObject[] panelSkillExplain;
    
    public Button[] buttonSkills;

    public GameObject player;

    private TutorialsManager tuto;


    void Awake()
    {
        // Found in Awake so the reference exists before any Update runs. It is null when the scene
        // has no TutorialsManager, which Update checks.
        tuto = FindObjectOfType<TutorialsManager>();
    }

    private void AddBasketSkill()
    {
        PlayerTuto refPlayer = player.GetComponent<PlayerTuto>();
        if(refPlayer.skill != null)
        {
            // Destroy removes the old component at the end of the frame, while the new one is
            // added right away, so both sit on the player briefly.
            Destroy(refPlayer.skill);
        }
        refPlayer.skill = player.AddComponent<BasketSkillOffline>();

        panelSelectionClass.SetActive(false);
        tuto.panel.SetActive(true);
    }

    private void AddFootballSkil()
    {
        PlayerTuto refPlayer = player.GetComponent<PlayerTuto>();
        if (refPlayer.skill != null)
        {
            Destroy(refPlayer.skill);
        }
        refPlayer.skill = player.AddComponent<FootballSkillOffline>();

        panelSelectionClass.SetActive(false);
        tuto.panel.SetActive(true);
    }

    private void AddRubyumanSkill()
    {
        PlayerTuto refPlayer = player.GetComponent<PlayerTuto>();
        if (refPlayer.skill != null)
        {
            Destroy(refPlayer.skill);
        }
        refPlayer.skill = player.AddComponent<RugbymanSkillOffline>();

        panelSelectionClass.SetActive(false);
        tuto.panel.SetActive(true);
    }


    /// <summary>
    /// Indices 0, 1 and 2 map to basketball, football and rugby; any other index changes nothing.
    /// </summary>
    public void SkillSelection(int _indice)
    {
        switch (_indice)
        {
            //Basket
            case 0:
                Toolbox.Instance.Get<AIManager>().playerManager.typeSport = PlayerManager.TypeSports.Basketball;
                AddBasketSkill();
                break;

            //Football
            case 1:
                Toolbox.Instance.Get<AIManager>().playerManager.typeSport = PlayerManager.TypeSports.Football;
                AddFootballSkil();
                break;

            //Rugby
            case 2:
                Toolbox.Instance.Get<AIManager>().playerManager.typeSport = PlayerManager.TypeSports.Rugby;
                AddRubyumanSkill();
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        if(tuto != null)
        {
            // The shortcut works while the tutorial named tutoSkills is current, or whenever
            // GetTutoState returns true for it.
            if (tuto.currentTutorial.m_name == "tutoSkills" || tuto.GetTutoState("tutoSkills"))
            {
                if(Input.GetButtonDown("Info"))
                {
                    panelSelectionClass.SetActive(true);
                    tuto.panel.SetActive(false);
                }
            }
        }
        
        if(panelSelectionClass.activeSelf)
        {
            player.GetComponent<PlayerTuto>().vcamFreeLook.GetComponent<Cinemachine.CinemachineVirtualCamera>().enabled = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            player.GetComponent<PlayerTuto>().vcamFreeLook.GetComponent<Cinemachine.CinemachineVirtualCamera>().enabled = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        if (Toolbox.Instance.Get<AIManager>().playerManager.activSkill)
        {
            pointStateActif.color = Color.green;
            // This branch always shows 1, since the rounded value is a constant.
            txtTimerCooldownActif.text = "Desactivation dans\n\n" + Mathf.RoundToInt(1).ToString();
        }
        else if (Toolbox.Instance.Get<AIManager>().playerManager.GetComponent<PlayerSkill>())
        {
            pointStateActif.color = Color.red;
            // A cooldown of exactly 5 blanks the text; any other value is shown rounded, so 3.6
            // appears as 4.
            if (Toolbox.Instance.Get<AIManager>().playerManager.GetComponent<PlayerSkill>().cooldown != 5)
            {
                txtTimerCooldownActif.text = "Cooldown :\n" + Mathf.RoundToInt(Toolbox.Instance.Get<AIManager>().playerManager.GetComponent<PlayerSkill>().cooldown).ToString();
            }
            else
            {
                txtTimerCooldownActif.text = "";
            }
        }
    }

    public void ActivExplicationSkill(int _indice)
    {
        panelSkillExplain[_indice].SetActive(true);
    }

    public void DesactivExplicationSkill(int _indice)
    {
        panelSkillExplain[_indice].SetActive(false);
    }
}
