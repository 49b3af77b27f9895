/*
 * Places a UI image over a world target. The image's offset grows or shrinks with camera distance,
 * and when the target is off screen the image is clamped to the screen edge and rotated toward the
 * target. CustomInit caches the RectTransform, Image and parent CanvasScaler, and must run before
 * UpdatePosition. Each frame LateUpdate enables the image when a target and a camera exist, and
 * UpdatePosition may turn it off again.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorHUD : MonoBehaviour {
    protected Image image;
    public GameObject target;
    public Camera cameraMain;

    protected RectTransform rt;
    protected CanvasScaler canvasScaler;
    //move rectangle inside the screen
    public Vector2 screenBounds;
    protected Vector2 screenBoundsScaled;
    //adjust position of indicator
    public Vector3 offsetMax;
    public Vector3 offsetMin;
    //min and max distance between target and camera
    public float distanceMin;
    public float distanceMax;
    //off screen upside down
    public float angleOffset;
    public bool visibleOutside;

    void Start () 
    {
        CustomInit();
    }

    public void UpdatePosition()
    {
        float distance = Vector3.Distance( cameraMain.transform.position, target.transform.position);
        // Clamping keeps the lerp factor between 0 and 1. For example, with distanceMin 10,
        // distanceMax 30 and a distance of 20, the offset lands halfway between offsetMin and
        // offsetMax. Equal bounds skip the division.
        distance = Mathf.Clamp( distance, distanceMin, distanceMax);
        Vector3 offset;
        if(distanceMax != distanceMin)
        {
            offset = Vector3.Lerp( offsetMin, offsetMax, (distance-distanceMin)/(distanceMax-distanceMin));
        }
        else
        {
            offset = offsetMin;
        }
        //get screen position from world position
        Vector3 pos = cameraMain.WorldToScreenPoint( target.transform.position + offset);
        Vector3 center = cameraMain.WorldToScreenPoint( target.transform.position);
        //get origin
        Vector3 o = new Vector3 ( Screen.width, Screen.height, 0)/2;
        //get canvas scale factor
        Vector2 resolutionRatio = new Vector2(Screen.width/canvasScaler.referenceResolution.x, Screen.height/canvasScaler.referenceResolution.y);                        
        screenBoundsScaled = screenBounds*resolutionRatio;
        //check if in screen
        if(pos.z > 0 && pos.x > screenBoundsScaled.x && pos.x < Screen.width-screenBoundsScaled.x && pos.y > screenBoundsScaled.y && pos.y < Screen.height-screenBoundsScaled.y )
        {
            pos.z = 0;
            rt.position = pos;
            rt.localRotation = Quaternion.Euler( 0, 0, 0);
        }
        //if not in screen
        else if(pos.z>0 && visibleOutside)
        {
            //normalize
            Vector3 v = pos;
            v -= o;
            // These dot products reduce to the point's x and y distances from the screen centre. A
            // component past the inner bound snaps to that edge; otherwise the centre is added
            // back.
            float dX = Vector2.Dot( new Vector2(o.x,0), v)/o.x;
            float dY = Vector2.Dot( new Vector2(0,o.y), v)/o.y;
            if(Mathf.Abs(dX)>o.x-screenBoundsScaled.x)
            {
                if(dX<0)
                {
                    v.x = screenBoundsScaled.x;
                }
                else
                {
                    v.x = Screen.width-screenBoundsScaled.x;
                }
            }
            else
            {
                v.x +=o.x;
            }
            if(Mathf.Abs(dY)>o.y-screenBoundsScaled.y)
            {
                if(dY<0)
                {
                    v.y = screenBoundsScaled.y;
                }
                else
                {
                    v.y = Screen.height-screenBoundsScaled.y;
                }
            }
            else
            {
                v.y +=o.y;
            }
            rt.position = v;

            //rotate indicator
            float angle = 0;
            Vector3 centerDirectionFromTarget = center-v;
            // The angle points from the clamped indicator toward the target's own screen position,
            // plus angleOffset.
            angle = Mathf.Atan2(centerDirectionFromTarget.y,centerDirectionFromTarget.x) * Mathf.Rad2Deg+angleOffset;
            rt.localRotation = Quaternion.Euler( 0, 0, angle);
        } else
        {
            // Behind the camera, or off screen with visibleOutside false, the image is hidden.
            image.enabled = false;
        }
    }

    private void LateUpdate() 
    {
        if(target!=null && cameraMain != null)
        {
            image.enabled = true;
            UpdatePosition();
        }
        else
        {
            image.enabled = false;
        }
    }

    public virtual void CustomInit()
    {
        canvasScaler = GetComponentInParent<CanvasScaler>();
        rt = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        image.enabled = false;
    }
}
