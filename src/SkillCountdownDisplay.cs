/*
 * Shows the local player's skill state on a HUD widget: active, cooling down with a count, ready,
 * or hidden. It binds to the local player's PlayerSkill and PlayerManager through
 * NetworkGameManager, either in Start when that player already exists or later in Update once it
 * spawns, and sets both skill icons to the sprite for the player's sport. After binding, each
 * frame reads the skill flags and sets the fill image, its colour and the two texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCountdownDisplay : MonoBehaviour {

    /// <summary>
    /// Semi-transparent cyan tint for the fill while the skill is active.
    /// </summary>
    Color SkillInUSe = new Color(0f, 0.73f, 0.80f, 0.5f);

    PlayerSkill skill;
    PlayerManager player;
    public Image imageFill;
    public Text textCount;
    public Text textInfo;

    public Sprite actifFootball;    
    public Sprite actifRugby;  
    public Sprite actifBasketball;  
    
    public Image imageSkillLeft;  
    public Image imageSkillRight;  
   
    void Start() {
        //auto assignation si on spawn après la skill selection
        if (NetworkGameManager.sInstance != null && NetworkGameManager.sInstance.localGamePlayer != null && NetworkGameManager.sInstance.localGamePlayer.sportsMan != null) {
            skill = NetworkGameManager.sInstance.localGamePlayer.sportsMan.GetComponent<PlayerSkill>();
            player = NetworkGameManager.sInstance.localGamePlayer.sportsMan.GetComponent<PlayerManager>();

            // A sport other than the three listed leaves the icons as they are.
            if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Basketball) {
                imageSkillLeft.sprite = actifBasketball;
                imageSkillRight.sprite = actifBasketball;

            } else if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Football) {
                imageSkillLeft.sprite = actifFootball;
                imageSkillRight.sprite = actifFootball;

            } else if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Rugby) {
                imageSkillLeft.sprite = actifRugby;
                imageSkillRight.sprite = actifRugby;

            } 
        }

       

    }

    void Update()
    {
     
        // Until both components are found, each frame retries the binding and returns, so the
        // display logic starts on the frame after binding succeeds.
        if(skill == null || player == null) {
            if (NetworkGameManager.sInstance.localGamePlayer != null && NetworkGameManager.sInstance.localGamePlayer.sportsMan != null) {
                skill = NetworkGameManager.sInstance.localGamePlayer.sportsMan.GetComponent<PlayerSkill>();
                player = NetworkGameManager.sInstance.localGamePlayer.sportsMan.GetComponent<PlayerManager>();

                if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Basketball) {
                    imageSkillLeft.sprite = actifBasketball;
                    imageSkillRight.sprite = actifBasketball;

                } else if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Football) {
                    imageSkillLeft.sprite = actifFootball;
                    imageSkillRight.sprite = actifFootball;

                } else if (NetworkGameManager.sInstance.localGamePlayer.sportsMan.gamePlayer.typeSports == PlayerManager.TypeSports.Rugby) {
                    imageSkillLeft.sprite = actifRugby;
                    imageSkillRight.sprite = actifRugby;
                }
            }

            return; 
        
        }





     

        // Checks run in priority order: an active skill wins over a running cooldown, which wins
        // over a ready skill.
        if (player.activSkill) {

            imageFill.fillAmount = 1f;
            imageFill.color = SkillInUSe;
            textCount.enabled = false;
            imageFill.enabled = true;
            textInfo.enabled = false;
        }else if (skill.activCooldown) {
            textCount.enabled = true;
            imageFill.enabled = true;
            imageFill.color = Color.white;
            // The fill grows as the cooldown runs out: with cooldown 10 and cooldownActif 4 it is
            // 0.6 and the text shows 4; the int cast truncates, so 4.8 also shows 4.
            imageFill.fillAmount = (skill.cooldown - skill.cooldownActif) / skill.cooldown;
            textCount.text = ((int)skill.cooldownActif).ToString();
            
            
        }
        else if (skill.canUseSkill) {
            if (skill.isValid()) {
                imageFill.color = Color.white;
            }
            else {
                // Multiplying white by 0.7 darkens it and also lowers its alpha to 0.7, marking a
                // ready skill that isValid rejects.
                imageFill.color = Color.white*0.7f;
            }
            imageFill.fillAmount = 1f;
            textInfo.enabled = true;
            textCount.enabled = false;
            imageFill.enabled = true;
        } else
        {
            // When the skill is neither active, cooling down nor usable, the fill and count are
            // hidden.
            imageFill.enabled = false;
            textCount.enabled = false;
        }
    }
}
