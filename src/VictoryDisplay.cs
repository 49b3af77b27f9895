/*
 * Builds the end-of-match results each time the object is enabled: plays the victory sound, shows
 * the background for the outcome and creates a StatPlayer card for each player to feature. Team 1
 * winning shows the green background and its players, team 0 winning the red one and its players,
 * and a draw shows the players with the most goals, tackles and charged bases, each at most once.
 * Cards appear one at a time: each "Appear" trigger waits for the previous card's endAnim flag,
 * polled in Update. OnDisable destroys the cards and clears the character previews.
 */
using System.Collections.Generic;
using UnityEngine;


public class VictoryDisplay : MonoBehaviour
{
    public List<StatPlayer> playersStats;
    public GameObject playerStatPrefab;

    public GameObject GreenBackground;
    public GameObject RedBackground;
    public GameObject DrawBackground;

    public GameObject playerStatsContent;

    SoundPlayer soundPlayer;

    GamePlayer bestGoalPlayer;
    GamePlayer bestTacklePlayer;
    GamePlayer BestBasePlayer;

    /// <summary>
    /// Index of the card currently animating; reaching playersStats.Count ends the chain.
    /// </summary>
    private int currentPlayerStats;

    // Start is called before the first frame update
    void Start()    {
        
    }

    void Update()
    {
        if (currentPlayerStats >= playersStats.Count)
        {
            return;
        }
        else
        {
            if (playersStats[currentPlayerStats].endAnim)
            {
                // Moves on when the current card reports its animation ended, triggering the next
                // card if one is left.
                currentPlayerStats++;
                if (currentPlayerStats < playersStats.Count)
                {
                    playersStats[currentPlayerStats].GetComponent<Animator>().SetTrigger("Appear");
                }
            }
        }
    }

    void OnEnable() {
        // A fresh list on each enable; cards from an earlier showing are removed in OnDisable.
        playersStats = new List<StatPlayer>();

        if (soundPlayer == null) {
            soundPlayer = NetworkGameManager.sInstance.soundPlayer;
        }
        soundPlayer.StartVictory();

        // Only this showing's background is on.
        GreenBackground.SetActive(false);
        RedBackground.SetActive(false);
        DrawBackground.SetActive(false);

        // Team scores are compared directly; equal scores fall through to the draw branch.
        if (NetworkGameManager.sInstance.teams[1].score > NetworkGameManager.sInstance.teams[0].score) {
            GreenBackground.SetActive(true);

            foreach (var player in NetworkGameManager.sInstance.playerList) {
                if(player.team.idTeam == 1) {
                    GameObject statPanel = Instantiate(playerStatPrefab, playerStatsContent.transform);
                    statPanel.GetComponent<StatPlayer>().SetDisplayStat(player);
                    playersStats.Add(statPanel.GetComponent<StatPlayer>());
                }
            }

        } else if (NetworkGameManager.sInstance.teams[0].score > NetworkGameManager.sInstance.teams[1].score) {
            RedBackground.SetActive(true);
            
       
            foreach (var player in NetworkGameManager.sInstance.playerList) {
                if (player.team.idTeam == 0) {
                    GameObject statPanel = Instantiate(playerStatPrefab, playerStatsContent.transform);
                    statPanel.GetComponent<StatPlayer>().SetDisplayStat(player);
                    playersStats.Add(statPanel.GetComponent<StatPlayer>());
                }
            }

        } else {
            DrawBackground.SetActive(true);

            int numberPlayer = 0;
            foreach (var player in NetworkGameManager.sInstance.playerList) {
                // The first player in the list seeds all three bests.
                if (numberPlayer == 0) {
                    bestGoalPlayer = player;
                    bestTacklePlayer = player;
                    BestBasePlayer = player;
                }
                else {
                    // Using >= lets a later player take over on a tie: with goals 2, 3, 3 in list
                    // order, the third player becomes bestGoalPlayer.
                    if (player.goalScored >= bestGoalPlayer.goalScored) {
                        bestGoalPlayer = player;
                    }

                    if (player.nbTackleHit >= bestTacklePlayer.nbTackleHit) {
                        bestTacklePlayer = player;
                    }

                    if (player.nbBaseCharged >= BestBasePlayer.nbBaseCharged) {
                        BestBasePlayer = player;
                    }

                }
                numberPlayer++;
            }

            foreach (var player in NetworkGameManager.sInstance.playerList) {

                if (player == bestGoalPlayer) {
                    GameObject statPanel = Instantiate(playerStatPrefab, playerStatsContent.transform);
                    statPanel.GetComponent<StatPlayer>().SetDisplayStat(player);
                    playersStats.Add(statPanel.GetComponent<StatPlayer>());
                }
            }
            foreach (var player in NetworkGameManager.sInstance.playerList) {
                // The extra checks keep a player holding several bests to a single card, and cards
                // come in goal, tackle, base order.
                if (player == bestTacklePlayer && player != bestGoalPlayer) {
                    GameObject statPanel = Instantiate(playerStatPrefab, playerStatsContent.transform);
                    statPanel.GetComponent<StatPlayer>().SetDisplayStat(player);
                    playersStats.Add(statPanel.GetComponent<StatPlayer>());
                }
            }
            foreach (var player in NetworkGameManager.sInstance.playerList) {
                if (player == BestBasePlayer && player != bestGoalPlayer && player != bestTacklePlayer) {
                    GameObject statPanel = Instantiate(playerStatPrefab, playerStatsContent.transform);
                    statPanel.GetComponent<StatPlayer>().SetDisplayStat(player);
                    playersStats.Add(statPanel.GetComponent<StatPlayer>());
                }
            }
        }

        // Starts the chain with the first card; with no cards nothing animates and Update returns
        // at once.
        if (playersStats.Count > 0) {
            currentPlayerStats = 0;
            playersStats[currentPlayerStats].GetComponent<Animator>().SetTrigger("Appear");
        }
    }

    void OnDisable() {
        // Without a PreviewCharacterManager the cards are left in place.
        if (PreviewCharacterManager.sInstance == null) { return; }

        if (playersStats.Count > 0) {
            // Clears the character previews before destroying the cards that display them.
            PreviewCharacterManager.sInstance.ClearPreviews();
            foreach (StatPlayer stats in playersStats) {
                Destroy(stats.gameObject);
            }
            playersStats.Clear();

        }
    }
}
