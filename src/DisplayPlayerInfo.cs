/*
 * Shows a scoreboard of players grouped by team while the "Info" button is held, and hides it when
 * the button is released. Update tracks the press with isDisplay, so DisplayInfos runs once per
 * press. Each display rebuilds the rows from NetworkGameManager's player list. HideInfos only
 * deactivates the panels and leaves the rows in place until the next press.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayPlayerInfo : MonoBehaviour
{
    public GameObject playerInfoPrefab;
    public GameObject topBoard;
    public GameObject background;
    
    public GameObject teamList;
    public GameObject[] teamContent;

    /// <summary>
    /// Rows created by the last display; the next display destroys and rebuilds them so they match
    /// the current player list.
    /// </summary>
    List<PlayerInfo> playerInfos;
    
    // Start is called before the first frame update
    bool isDisplay;
    void Start()
    {
        HideInfos();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDisplay)
        {
            if (Input.GetButtonDown("Info"))
            {
                isDisplay = true;
                DisplayInfos();
            }
        }
        else
        {
            if (Input.GetButtonUp("Info"))
            {
                isDisplay = false;
                HideInfos();
            }
        }
    }

    void DisplayInfos()
    {
        topBoard.SetActive(true);
        background.SetActive(true);
        teamList.SetActive(true);
        
        if (playerInfos == null)
        {
            playerInfos = new List<PlayerInfo>();
        }
        else
        {
            foreach (var playerInfo in playerInfos)
            {
                Destroy(playerInfo.gameObject);
            }
            playerInfos.Clear();
        }

        // Team index i selects container teamContent[i], so a player whose team id has no matching
        // container gets no row.
        for (int i = 0; i < teamContent.Length; i++)
        {
            foreach (var gp in NetworkGameManager.sInstance.playerList)
            {
                if (gp.team.idTeam == i)
                {
                    GameObject newPlayerInfoObjet =  Instantiate(playerInfoPrefab, teamContent[i].transform);
                    PlayerInfo newPlayerInfo = newPlayerInfoObjet.GetComponent<PlayerInfo>();
                    newPlayerInfo.player = gp;
                    playerInfos.Add(newPlayerInfo);
                }
            }
        }
        
    }
    void HideInfos()
    {
        topBoard.SetActive(false);
        background.SetActive(false);
        teamList.SetActive(false);
    }
    
}
