/*
 * Makes the Bounce ball the HUD indicator's target after running the base CustomInit, and caches
 * the PlayerTuto and the main camera. Each LateUpdate shows and repositions the image unless the
 * tutorial player is the ball's playerCatcher.
 */
using UnityEngine;
using UnityEngine.Events;

public class IndicatorBallOffline : IndicatorHUD
{
    public PlayerTuto player;

    private Bounce bounce;
    private void Start()
    {
       
        CustomInit();
        bounce = FindObjectOfType<Bounce>();
        target = bounce.gameObject;
        player = FindObjectOfType<PlayerTuto>();
        cameraMain = Camera.main;
    }


    void LateUpdate()
    {
        if (bounce.playerCatcher != player.gameObject)
        {
            image.enabled = true;
            this.UpdatePosition();
        }
        else
        {
            image.enabled = false;
        }
    }
}
