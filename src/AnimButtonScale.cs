/*
 * Animates a UI element's local scale toward a target for selected, deselected, default and
 * pointer-hover states. Each state method goes through SetScale, which restarts the timer and
 * stores the new target, and Update then moves the scale toward it each frame until timeToScale
 * has passed. Hover changes apply only while isOn is false, so a selected button keeps its scale
 * when the pointer passes over it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimButtonScale : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private RectTransform rt;
    public Vector3 scaleDefault = Vector3.one;
    public Vector3 scaleSelected;
    public Vector3 scaleHighlighted;
    public Vector3 scaleDisable;
    public float timeToScale = 0.2f;

    private Vector3 lastScale;
    private Vector3 scaleTarget;
    private Button button;
    private float currentTime;
    public bool isOn;
    private bool isScaling;

    private void Start()
    {
        rt = GetComponent<RectTransform>();
        // Seeding scaleTarget here means the first SetScale call records the default scale as
        // lastScale.
        scaleTarget = scaleDefault;
        rt.localScale = scaleDefault;
    }
    public void Selected(bool _isOn = true)
    {
        SetScale(scaleSelected);
        isOn = _isOn;
    }
    public void Deselected(bool _isOn = false)
    {
        SetScale(scaleDisable);
        isOn = _isOn;
    }

    void SetScale(Vector3 _scale)
    {
        currentTime = 0;
        isScaling = true;
        lastScale = scaleTarget;
        scaleTarget = _scale;
    }



    private void Update()
    {
        if (isScaling)
        {
            currentTime += Time.deltaTime;
            // Clamping lets currentTime land exactly on timeToScale, which is what the equality
            // check below needs to stop scaling. The lerp fraction reaches 1 on that frame, so the
            // scale ends exactly on the target. For example, with timeToScale 0.2 and frames of
            // 0.05s, the fraction goes 0.25, 0.5, 0.75, 1.
            currentTime = Mathf.Clamp(currentTime, 0, timeToScale);
            rt.localScale = Vector3.Lerp(rt.localScale, scaleTarget, currentTime / timeToScale);

            if (currentTime == timeToScale)
            {
                isScaling = false;
            }
        }
    }
    public void Default(bool _isOn = false)
    {
        SetScale(scaleDefault);
        isOn = _isOn;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isOn)
        {
            SetScale(scaleHighlighted);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isOn)
        {
            SetScale(scaleDefault);
        }
    }
}
