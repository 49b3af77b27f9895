// Stand-in for UnityEngine.EventSystems: pointer data, the pointer handler interfaces and
// EventTrigger. The host's click and hover raise them through ExecuteEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerClick }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(data);
        }
        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    /// <summary>The host's pointer: hover and click on a UI object, as the input module would.</summary>
    public static class ExecuteEvents
    {
        static Camera EventCamera(GameObject go)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            Camera cam = EventCamera(go);
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        static PointerEventData Data(GameObject go)
        {
            Camera cam = EventCamera(go);
            return new PointerEventData { position = ScreenPoint(go), pressEventCamera = cam };
        }

        /// <summary>The pointer only reaches what is on the screen.</summary>
        public static bool OnScreen(GameObject go)
        {
            Vector2 p = ScreenPoint(go);
            return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
        }

        public static bool Hover(GameObject go, bool enter)
        {
            if (!go.activeInHierarchy || !OnScreen(go)) return false;
            PointerEventData data = Data(go);
            // Enter and exit go only to handlers on this object; Unity's input module also sends
            // them up the object's parents.
            foreach (var h in go.GetComponents<IEventSystemHandler>())
            {
                if (enter && h is IPointerEnterHandler en && ((Behaviour)h).isActiveAndEnabled) en.OnPointerEnter(data);
                if (!enter && h is IPointerExitHandler ex && ((Behaviour)h).isActiveAndEnabled) ex.OnPointerExit(data);
            }
            return true;
        }

        /// <summary>Clicks the object, at an offset in pixels from its centre: refused where an ICanvasRaycastFilter on it turns the pointer down.</summary>
        public static bool Click(GameObject go, Vector2 offset = default)
        {
            if (!go.activeInHierarchy || !OnScreen(go)) return false;
            PointerEventData data = Data(go);
            data.position += offset;
            // Only filters on this object are asked, and only its own click handlers are called.
            // In Unity the graphic raycast also asks filters on the parents, and the click goes to
            // the nearest object up the hierarchy that handles it.
            foreach (var f in go.GetComponents<ICanvasRaycastFilter>())
                if (((Behaviour)f).isActiveAndEnabled && !f.IsRaycastLocationValid(data.position, data.pressEventCamera)) return false;
            foreach (var h in go.GetComponents<IPointerClickHandler>())
                if (((Behaviour)h).isActiveAndEnabled) h.OnPointerClick(data);
            return true;
        }
    }
}
