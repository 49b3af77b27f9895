/*
 * Animates a Toggle's scale toward preset vectors for hover, on, off and disabled. Start snaps to
 * the initial scale, then registers pointer enter and exit entries on the EventTrigger and a
 * value-changed listener. Every change goes through SetScale, which records a new target and
 * restarts a timer. Update lerps toward that target over timeToScale seconds, and also polls
 * interactable, because the Toggle raises no event when that changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
[RequireComponent(typeof(Toggle))]
public class AnimToggleScale : MonoBehaviour
{
    RectTransform rt;

    public Vector3 scaleDefault = Vector3.one;
    public Vector3 scaleSelected, scaleHighlighted, scalePressed, scaleDisable;
    Vector3 lastScale, scaleTarget;
    public float timeToScale = 0.2f;
    Toggle toggle;
    float currentTime;
    bool isScaling;
    bool isActive;
    /// <summary>
    /// Starts true to match a default toggle. If the toggle begins disabled, the first Update sees
    /// the difference and calls Deselected.
    /// </summary>
    bool isInteractable=true;

    private EventTrigger eventTrigger;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
        toggle = GetComponent<Toggle>();
        eventTrigger = GetComponent<EventTrigger>();

        scaleTarget = scaleDefault;
        rt.localScale = scaleDefault;

        toggle.onValueChanged.AddListener(OnToggleValueChanged);
        if (toggle.isOn)
        {
            // Order matters: the disabled scale below overrides the selected one when a toggle
            // starts both on and non-interactable.
            rt.localScale = scaleSelected;
        }

        if (toggle.interactable == false)
        {
            rt.localScale = scaleDisable;
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((data) => { PointerEnter((PointerEventData)data); });
        eventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerExit;
        entry.callback.AddListener((data) => { PointerExit((PointerEventData)data); });
        eventTrigger.triggers.Add(entry);

    }

    public void PointerEnter(PointerEventData data)
    {
        // Hover scaling is skipped while the toggle is on or not interactable, so pointer movement
        // never shrinks a selected toggle nor undoes the disabled scale.
        if (!toggle.isOn && toggle.interactable)
        {
            SetScale(scaleHighlighted);
        }
    }

    public void PointerExit(PointerEventData data)
    {
        if (!toggle.isOn && toggle.interactable)
        {
            SetScale(scaleDefault);
        }
    }

    public void Selected()
    {
        SetScale(scaleSelected);
    }

    public void Deselected()
    {
        // Serves both when the toggle turns off and when it becomes non-interactable, so both
        // cases share scaleDisable.
        SetScale(scaleDisable);
    }
    private void SetScale(Vector3 _scale)
    {
        currentTime = 0;
        isScaling = true;
        lastScale = scaleTarget;
        scaleTarget = _scale;
    }

    // Update is called once per frame
    void Update()
    {
        if (isInteractable.CompareTo(toggle.interactable) !=0)
        {
            Debug.Log("Different");
            isInteractable = toggle.interactable;
            if (isInteractable)
            {
                if (toggle.isOn)
                {
                    Selected();
                }
                else
                {
                    SetScale(scaleDefault);
                }
            }
            else
            {
                Deselected();
            }
        }
        
        if (isScaling)
        {
            currentTime += Time.deltaTime;
            currentTime = Mathf.Clamp(currentTime, 0, timeToScale);
            // Lerp starts from the already moved scale each frame, so the motion eases out. With
            // timeToScale 0.2, at 0.1 s it covers half the remaining gap, and at 0.2 s the factor
            // reaches 1 and it lands on the target.
            rt.localScale = Vector3.Lerp(rt.localScale, scaleTarget, currentTime / timeToScale);

            if (currentTime == timeToScale) isScaling = false;
        }
    }

    void OnToggleValueChanged(bool _value)
    {
        if (_value)
        {
            Selected();
        }
        else
        {
            Deselected();
        }
    }

}
