/*
 * Shows the local player's respawn countdown as whole seconds, visible only while that player is
 * respawning, and asks SoundTime for the sound of the current game state on each frame it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerRespawnDisplay : MonoBehaviour
{
    Text text;
    RectTransform rectText;
    SoundTime soundTime;

    SportsMan sportman;

    // Start is called before the first frame update
    void Start()    {
        text = GetComponent<Text>();
        // Hidden until a respawn is in progress; if the local sportsman is never found it stays
        // hidden.
        text.enabled = false;
        rectText = text.GetComponent<RectTransform>();
        soundTime = FindObjectOfType<SoundTime>();

        if (NetworkGameManager.sInstance != null && NetworkGameManager.sInstance.localGamePlayer != null && NetworkGameManager.sInstance.localGamePlayer.sportsMan != null) {
            sportman = NetworkGameManager.sInstance.localGamePlayer.sportsMan;
        }
    }

    // Update is called once per frame
    void Update()    {


        // The local sportsman may spawn after this widget, so the lookup repeats each frame until
        // it succeeds.
        if (sportman == null && NetworkGameManager.sInstance != null && NetworkGameManager.sInstance.localGamePlayer != null && NetworkGameManager.sInstance.localGamePlayer.sportsMan != null) {
            sportman = NetworkGameManager.sInstance.localGamePlayer.sportsMan;
        }

        if (sportman != null) {
            if (sportman.isRespawning) {
                float minutes = 0;
                float seconds = 0;
                // Flooring means 2.7 seconds left shows "2".
                seconds = Mathf.FloorToInt(sportman.timerRespawnCurrent);
           
                PlaySoundTimer(minutes, seconds);

                text.text = seconds.ToString();
                text.enabled = true;
            } else {
                text.enabled = false;
            }
        }

    }

    void PlaySoundTimer(float _minutes, float _seconds) {


        // Only the Selection and CountDown states start a sound; other states do nothing.
        switch (NetworkGameManager.sInstance.gameState) {
            case HyperBawlGame.GameState.Selection:
                soundTime.StartChooseSkill();
                break;
            case HyperBawlGame.GameState.CountDown:
                soundTime.StartGame();
                break;
        }

    }
}
