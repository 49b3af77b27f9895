/*
 * Points the HUD indicator at the ball. It looks up the NetworkBall each frame until the game
 * manager has a ball, then keeps it as the target.
 */
using UnityEngine;

public class IndicatorBall : IndicatorHUD
{
    NetworkBall netBall;
    private void Start() 
    {
        CustomInit();
        cameraMain = NetworkGameManager.sInstance.MainCam;
    }
    private void Update() 
    {
        if(netBall == null)
        {
            InitNetBall();
        }
        if(netBall != null)
        {
            if(NetworkGameManager.sInstance.localGameSpectator != null)
            {
                // A spectator in free view always sees the indicator. Otherwise it is hidden while
                // the viewed player holds the ball, and a player's indicator is hidden while their
                // own sportsMan carries it.
                image.enabled = SpectatorIndicatorValid();
            }
            else if(NetworkGameManager.sInstance.localGamePlayer.sportsMan != null)
            {
                image.enabled = PlayerIndicatorValid();
            }
        }
    }

    private void LateUpdate()
    {
        // The indicator moves only when Update enabled the image and the ball still exists;
        // otherwise it is hidden.
        if(image.enabled && NetworkGameManager.sInstance.ball != null)
        {
            UpdatePosition();
        }
        else
        {
            image.enabled = false;
        }
    }

    void InitNetBall()
    {
        if(NetworkGameManager.sInstance.ball != null)
        {
            netBall = NetworkGameManager.sInstance.ball.GetComponent<NetworkBall>();
            target = netBall.gameObject;
        }
    }

    bool SpectatorIndicatorValid()
    {
        if(NetworkGameManager.sInstance.localGameSpectator.isFree)
        {
            return true;
        }
        else if(netBall.catchBall && netBall.playerCatcher == NetworkGameManager.sInstance.localGameSpectator.currentView)
        {
            return false;
        }
        return true;
    }

    bool PlayerIndicatorValid()
    {
        if(netBall.catchBall && netBall.playerCatcher == NetworkGameManager.sInstance.localGamePlayer.sportsMan)
        {
            return false;
        }
        return true;
    }
}
