/*
 * Tints a UI image to show which team activated a NetworkBase, listening to its
 * HandleOnBaseActivated event from Start. A null team resets the image to white. Team id 0 uses
 * teamRedColor and 1 uses teamBlueColor, and any other id keeps the previous color but still fires
 * the point's "Active" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseDisplay : MonoBehaviour
{
    private Image image;
    public int idTeam;
    public int nbBaseChargeNeed;
    public NetworkBase networkBase;
    public GameObject point;
    private Animator pointAnim;

    public Color teamBlueColor = new Color(0, 0, 0, 1f);
    public Color teamRedColor = new Color(0, 0, 0, 1f);

    private void Start()
    {
        image = GetComponent<Image>();
        pointAnim = point.GetComponent<Animator>();
        networkBase.HandleOnBaseActivated.AddListener(OnBaseActivated);
        image.color = Color.white;
        // An alpha of 0 makes the point image invisible until its animation changes it.
        point.GetComponent<Image>().color = new Color(255, 255, 255, 0);
    }

    private void OnBaseActivated(Team team)
    {
        if (team == null)
        {
            image.color = Color.white;
            return;
        }

        switch (team.idTeam)
        {
            case 0:
                image.color = teamRedColor;
                break;

            case 1:
                image.color = teamBlueColor;
                break;
        }
        pointAnim.SetTrigger("Active");
    }
}
