using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the score of teams[teamId]; teamId must be a valid index into the manager's team list.
/// </summary>
public class DisplayScore : MonoBehaviour
{

    public int teamId;
    Text text;
    
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Skips frames where the match manager does not exist yet, leaving the last text.
        if (NetworkGameManager.sInstance)
        {
            text.text = NetworkGameManager.sInstance.teams[teamId].score.ToString();
        }

    }
}
