using UnityEngine;
using UnityEngine.UI;

public class CameraCanvasScaler:CanvasScaler
{
    public const float kLogBase = 2;
    private Canvas m_Canvas;

    /// <summary>
    /// Fetches the Canvas before base.OnEnable, which may already trigger a scale update.
    /// </summary>
    protected override void OnEnable()
    {
        m_Canvas = GetComponent<Canvas>();
        base.OnEnable();
    }
    protected override void HandleScaleWithScreenSize()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        // With a camera-space canvas, only the camera's viewport share of the screen counts; a
        // camera half the screen wide halves screenSize.x.
        if (m_Canvas.renderMode == RenderMode.ScreenSpaceCamera && (m_Canvas.worldCamera != null)){
            screenSize.x *= m_Canvas.worldCamera.rect.width;
            screenSize.y *= m_Canvas.worldCamera.rect.height;
        }

        float scaleFactor = 0;
        switch (m_ScreenMatchMode)
        {
            case ScreenMatchMode.MatchWidthOrHeight:
                {
                    // We take the log of the relative width and height before taking the average.
                    // Then we transform it back in the original space.
                    // the reason to transform in and out of logarithmic space is to have better behavior.
                    // If one axis has twice resolution and the other has half, it should even out if widthOrHeight value is at 0.5.
                    // In normal space the average would be (0.5 + 2) / 2 = 1.25
                    // In logarithmic space the average is (-1 + 1) / 2 = 0
                    float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
                    float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
                    float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                    // Returns to linear scale: 1920 against a reference of 960 gives log 1, and a
                    // 0 match weight gives 2^1 = 2.
                    scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
                    break;
                }

            case ScreenMatchMode.Shrink:
                {
                    // Shrink fits the whole reference layout on screen using the smaller of the
                    // two axis ratios.
                    scaleFactor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                }

            case ScreenMatchMode.Expand:
                {
                    // Expand fills the screen using the larger ratio, so part of the layout may
                    // fall outside.
                    scaleFactor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                }
        }

        SetScaleFactor(scaleFactor);
        SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
    }
}
