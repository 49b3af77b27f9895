/*
 * Drives the tutorial skill HUD. Start finds the scene's PlayerManager and PlayerTuto and applies
 * the current sport. Each Update re-applies the sport when typeSport changes, then draws one of
 * four states from PlayerTuto's skill: active, cooling down, ready, or with the fill hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCountdownDisplayOffline : MonoBehaviour
{
    private PlayerSkill skill;
    private PlayerManager player;
    private PlayerTuto playerTuto;

    public Image imageFill;
    public Text textCount;
    public Text textInfo;
    /// <summary>
    /// A translucent tint that marks the fill while the skill is active.
    /// </summary>
    private Color SkillInUSe = new Color(0.0f, 0.73f, 0.8f, 0.5f);

    public Sprite actifFootball;
    public Sprite actifRugby;
    public Sprite actifBasketball;

    public Image imageSkillLeft;
    public Image imageSkillRight;

    public GameObject childRoot;

    private PlayerManager.TypeSports sport;

    void Start()
    {
        player = FindObjectOfType<PlayerManager>();
        playerTuto = FindObjectOfType<PlayerTuto>();
        SetSport(player.typeSport);
    }

    void Update()
    {
        if (sport != player.typeSport)
        {
           SetSport(player.typeSport);
        }
       
        // Nothing is updated until SetSport has captured a non-null skill from playerTuto.
        if (skill == null) return;

        if (player.activSkill)
        {
            imageFill.fillAmount = 1;
            imageFill.color = SkillInUSe;

            textCount.enabled = false;
            imageFill.enabled = true;
            textInfo.enabled = false;
        }
        else
        {
            if (skill.activCooldown)
            {
                textCount.enabled = true;
                imageFill.enabled = true;
                imageFill.color = Color.white;
                // Example: with cooldown 10 and cooldownActif 7.9, the fill is 0.21 and the text
                // shows 7, since the int cast truncates.
                imageFill.fillAmount = (skill.cooldown - skill.cooldownActif) / skill.cooldown;
                textCount.text = ((int)skill.cooldownActif).ToString();
            }
            else
            {
                if (skill.canUseSkill)
                {
                    // A ready skill that fails isValid is drawn at 70% white, but the fill stays
                    // full.
                    if (skill.isValid())
                    {
                        imageFill.color = Color.white;
                    }
                    else
                    {
                        imageFill.color = Color.white * 0.7f;
                    }

                    imageFill.fillAmount = 1;
                    textInfo.enabled = true;
                    textCount.enabled = false;
                    imageFill.enabled = true;
                }
                else
                {
                    imageFill.enabled = false;
                    textCount.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Gives both skill icons the sprite of the chosen sport; NotSelected leaves the sprites as
    /// they are. It also re-reads playerTuto.skill, which Update depends on.
    /// </summary>
    public void SetSport(PlayerManager.TypeSports _sport)
    {
        if (_sport == PlayerManager.TypeSports.Basketball)
        {
            imageSkillLeft.sprite = actifBasketball;
            imageSkillRight.sprite = actifBasketball;
        }
        else if (_sport == PlayerManager.TypeSports.Football)
        {
            imageSkillLeft.sprite = actifFootball;
            imageSkillRight.sprite = actifFootball;
        }
        else if (_sport == PlayerManager.TypeSports.Rugby)
        {
            imageSkillLeft.sprite = actifRugby;
            imageSkillRight.sprite = actifRugby;
        }

        sport = _sport;
        skill = playerTuto.skill;
        // NotSelected hides the whole display.
        childRoot.SetActive(sport != PlayerManager.TypeSports.NotSelected);
    }
}
