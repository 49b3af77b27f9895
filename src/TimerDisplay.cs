/*
 * Shows the game countdown as mm:ss text and, when feedBack is set, pulses and recolours it in the
 * last seconds; while the countdown runs it also asks SoundTime to play the sound for the current
 * game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerDisplay : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scaleMin = Vector3.one;
    public Vector3 scaleMax = Vector3.one;
    public Color colorFeedBack = Color.white;

    Text text;
    CountdownTimer countdown;
    RectTransform rectText;

    SoundTime soundTime;

    public bool feedBack = false;
    public int secondsFeedBackBegin = 0;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
        rectText = text.GetComponent<RectTransform>();
        countdown = NetworkGameManager.sInstance.countdown;
        soundTime = FindObjectOfType<SoundTime>();
        text.color = color;
    }


    // Update is called once per frame
    void Update()
    {
        float minutes = 0;
        float seconds = 0;
        float secondsFloat = 0;

        // A stopped countdown leaves minutes and seconds at 0, so the text reads 00:00.
        if (countdown.IsRunning())
        {


            float currentCD = countdown.GetCurrentCountdown();
            minutes = Mathf.FloorToInt(currentCD / 60F);
            secondsFloat = (currentCD - (minutes * 60));
            seconds = Mathf.FloorToInt(currentCD - (minutes * 60));

            if (feedBack) {
                // Feedback starts once the remaining time drops to secondsFeedBackBegin or below.
                if (secondsFeedBackBegin >= currentCD) {
                    // The lerp factor is one minus the fractional second: at 75.4 seconds left,
                    // secondsFloat is 15.4 and seconds 15, giving 0.6, so within each second the
                    // text grows from scaleMin toward scaleMax.
                    rectText.localScale = Vector3.Lerp(scaleMin, scaleMax, 1 - (secondsFloat - seconds));
                    text.color = colorFeedBack;
                } else {
                    text.color = color;
                    rectText.localScale = Vector3.one;
                }
            }
            
            //timer jusqu'au début de la partie
            PlaySoundTimer(minutes, seconds);
        }

        text.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }



    void PlaySoundTimer(float _minutes, float _seconds) {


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
