/*
 * Draws a sprite above another player that shows which sport's skill they are using, tinted by
 * team. Each Update turns the sprite toward the main camera, and hides it when no sport is
 * selected. It then sets the team colour, picks the sport's sprite and shows it only while that
 * player's skill is active. For the local player the method returns before any sprite is shown, so
 * the icon stays disabled from Start.
 */
using Photon.Realtime;
using UnityEngine;

public class DisplaySkillUse : MonoBehaviour
{
    private PlayerManager       player;
    private SportsMan           sportsMan;

    private SpriteRenderer      spriteRenderer;

    public Sprite   foot;
    public Sprite   bask;
    public Sprite   rugb;

    void Start()
    {
        player = GetComponentInParent<PlayerManager>();
        sportsMan = GetComponentInParent<SportsMan>();

        spriteRenderer = GetComponent<SpriteRenderer>();
        // The icon starts hidden; Update enables it only for remote players whose skill is active.
        spriteRenderer.enabled = false;
    }

    void Update()
    {
        if(NetworkGameManager.sInstance.MainCam != null)
        {
            // LookAt makes the sprite face the camera from any angle.
            gameObject.transform.LookAt(NetworkGameManager.sInstance.MainCam.transform);
        }

        if (player.typeSport == PlayerManager.TypeSports.NotSelected)
        {
            spriteRenderer.enabled = false;
            return;
        }

        // Team 0 is shown red; any other team id is shown cyan.
        spriteRenderer.color = sportsMan.teamId == 0 ? Color.red : Color.cyan;

        // The owner never reaches the enabling line below, so their own icon keeps the disabled
        // state set in Start.
        if (sportsMan.photonView.IsMine)
            return;

        switch (player.typeSport)
        {
            case PlayerManager.TypeSports.Basketball:
                spriteRenderer.sprite = bask;
                break;
            case PlayerManager.TypeSports.Football:
                spriteRenderer.sprite = foot;
                break;
            case PlayerManager.TypeSports.Rugby:
                spriteRenderer.sprite = rugb;
                break;
            // An unknown sport leaves the previous sprite in place.
            default:
                break;
        }
        // The icon appears only while that player's activSkill flag is true.
        spriteRenderer.enabled = player.activSkill;
    }
}
