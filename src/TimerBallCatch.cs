/*
 * Shows how far the current ball catch timer has run, as two fill images coloured by the catching
 * player's team.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerBallCatch : MonoBehaviour {

    NetworkBall netBall;

    public Image timerPartLeft;
    public Image timerPartRight;

    public Color redTeam;
    public Color blueTeam;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // The ball may spawn after this widget, so its NetworkBall is looked up each frame until
        // found.
        if(netBall == null && NetworkGameManager.sInstance.ball != null) {
            netBall = NetworkGameManager.sInstance.ball.GetComponent<NetworkBall>();
        }

        if (netBall != null) {
            if (netBall.catchBall) {
                SetTeamColor(netBall.playerCatcher.gamePlayer.team.idTeam);
                timerPartLeft.fillAmount = netBall.GetTimerCatchFactor();
                timerPartRight.fillAmount = netBall.GetTimerCatchFactor();
            } else {
                // With no catch in progress, or no ball yet, both halves are emptied.
                timerPartLeft.fillAmount = 0f;
                timerPartRight.fillAmount = 0f;
            }
        } else {
            timerPartLeft.fillAmount = 0f;
            timerPartRight.fillAmount = 0f;
        }
    }

    void SetTeamColor(int idTeam) {
        // Team id 0 gets the red colour; any other id gets blue.
        if (idTeam == 0) {
            timerPartLeft.color = redTeam;
            timerPartRight.color = redTeam;
        } else {
            timerPartLeft.color = blueTeam;
            timerPartRight.color = blueTeam;
        }
    }
}
