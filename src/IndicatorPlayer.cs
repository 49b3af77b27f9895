/*
 * Indicator for a given SportsMan. It targets the SportsMan's playerCenter and pulses its scale
 * between scaleMin and scaleMax.
 */
using UnityEngine;

public class IndicatorPlayer : IndicatorHUD
{
    public SportsMan sportsMan;
    float factor;
    float okboomer = 1;
    public Vector3 scaleMin = Vector3.one;
    public Vector3 scaleMax = Vector3.one;

    private void Start() 
    {
        CustomInit();
        cameraMain = NetworkGameManager.sInstance.MainCam;
    }
    private void Update() 
    {
        image.enabled = (sportsMan != null);
        if(sportsMan != null)
        {
            target = sportsMan.playerCenter.gameObject;
            // factor ramps by deltaTime in the direction held by okboomer. When it leaves the
            // range 0 to 1, the sign flips and the clamp pulls it back, so one full pulse takes
            // about two seconds.
            factor += Time.deltaTime*okboomer;
            if(factor < 0 || factor > 1)
            {
                okboomer*=-1.0f;
            }
            factor = Mathf.Clamp(factor,0,1);
            rt.localScale = Vector3.Lerp(scaleMin,scaleMax,factor);
        }
    }

    private void LateUpdate()
    {
        if(image.enabled && sportsMan != null && target != null)
        {
            UpdatePosition();
        }
        else
        {
            image.enabled = false;
        }
    }
}
