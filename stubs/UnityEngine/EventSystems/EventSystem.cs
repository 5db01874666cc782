// Stand-in for the engine's EventSystems: UIBehaviour, EventSystem, pointer event data, handler interfaces, ExecuteEvents and EventTrigger; the host sends pointer events by GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
        public GameObject selectedObject { get { return eventSystem?.currentSelectedGameObject; } set { eventSystem?.SetSelectedGameObject(value); } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public int clickCount { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// This only stores the new selection, unlike Unity, which also sends the deselect event to
        /// the previously selected object and the select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }

        // The host's mouse: the object under the pointer, set by PointerEnter/Click and left by PointerExit.
        public static GameObject hovered { get; private set; }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            if (go != null) for (Transform t = go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // Moves the pointer onto go (null: off every object), sending exits and enters as the engine does.
        public static void PointerEnter(GameObject go)
        {
            if (go != null && !go.activeInHierarchy) go = null;
            if (hovered == go) return;
            var data = new PointerEventData(current) { pointerEnter = hovered };
            List<GameObject> before = Chain(hovered), after = Chain(go);
            foreach (GameObject g in before) if (!after.Contains(g)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
            hovered = go;
            data.pointerEnter = go;
            foreach (GameObject g in after) if (!before.Contains(g)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
        }
        public static void PointerExit() => PointerEnter(null);

        // A full click on go: enter (if not over it yet), down, up, then click when press and release find the same click handler.
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEnter(go);
            var data = new PointerEventData(current) { button = button, pointerEnter = go, rawPointerPress = go, clickCount = 1 };
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            GameObject press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? click;
            data.pointerPress = press;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            bool clicked = click != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) == click
                && ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            return press != null || clicked;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class => data as T ?? throw new System.ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

        // Handlers are the components of the object that implement T and are enabled in an active object.
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
                if (!(h is Object o) || o != null)
                {
                    try { functor(h, eventData); }
                    catch (System.Exception ex) { Engine.Report(ex, h as Object); }
                }
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (Transform t = root.transform; t != null; t = t.parent) if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            if (target != null) Execute(target, eventData, callbackFunction);
            return target;
        }
    }

    /// <summary>
    /// Only pointer enter and exit exist here, so EventTrigger answers just those two events,
    /// unlike Unity, whose EventTriggerType and EventTrigger also cover down, up, click, drag,
    /// scroll, select, submit and the other UI events.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit }

    // Calls the entries of the event's type when the pointer enters or leaves the object.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [System.Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [System.Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData) { foreach (Entry e in triggers) if (e.eventID == id) e.callback.Invoke(eventData); }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    }
}
