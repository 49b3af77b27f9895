using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scoreboard row; player must be set right after Instantiate, before this Start runs.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public GamePlayer player;

    public Text labbelName;
    public Text labbelSport;
    public Text labbelGoal;
    public Text labbelPing;

    // Start is called before the first frame update
    void Start()
    {
        labbelName.text = player.playerName;
        labbelSport.text = player.typeSports.ToString();
        labbelGoal.text = "0";
        labbelPing.text = player.lagValue.ToString();
        // Resets scale that a scaled parent layout may alter on instantiation.
        transform.localScale = Vector3.one;
    }

    // Update is called once per frame
    void Update()
    {
        labbelPing.text = player.lagValue.ToString();
        labbelGoal.text = player.goalScored.ToString();
    }
}
