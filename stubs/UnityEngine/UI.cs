// Stand-in for UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Toggle, Slider,
// InputField, Canvas, CanvasScaler. Nothing is drawn; the values are kept and the events raised.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1;
        public float referencePixelsPerUnit = 100;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }


    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public float alphaHitTestMinimumThreshold;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// In this stub only the interactable flag counts; Unity's IsInteractable also returns
        /// false when an enclosing CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1;
        float current;
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string content = "";
        public string text
        {
            get => content;
            set { string v = value ?? ""; if (v == content) return; content = v; onValueChanged.Invoke(v); }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] protected ScaleMode m_UiScaleMode;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] protected float m_MatchWidthOrHeight;
        Canvas canvas;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        protected virtual void OnEnable()
        {
            canvas = GetComponent<Canvas>();
            Handle();
        }

        protected virtual void Update() => Handle();

        protected virtual void Handle()
        {
            // Only ScaleWithScreenSize acts here; in Unity, ConstantPixelSize also writes its own
            // scale factor to the canvas and a constant physical size mode exists, both missing
            // from this stub.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize) HandleScaleWithScreenSize();
        }

        protected virtual void HandleScaleWithScreenSize()
        {
            // The screen match mode is ignored, so the logarithmic width-height blend always
            // applies; Unity uses the smaller or larger ratio instead for Shrink and Expand.
            float w = Mathf.Log(Screen.width / m_ReferenceResolution.x, 2), h = Mathf.Log(Screen.height / m_ReferenceResolution.y, 2);
            SetScaleFactor(Mathf.Pow(2, Mathf.Lerp(w, h, m_MatchWidthOrHeight)));
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor) { if (canvas != null) canvas.scaleFactor = scaleFactor; }
        protected void SetReferencePixelsPerUnit(float ppu) { if (canvas != null) canvas.referencePixelsPerUnit = ppu; }
    }
}
