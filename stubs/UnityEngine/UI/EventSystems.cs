// Stands in for UnityEngine.EventSystems (EventSystem, event data, EventTrigger, handler interfaces): a small working replacement.
// There is no raycasting: the host names the object a pointer acts on, and EventSystem's static helpers deliver the events
// in the order Unity's touch input module does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Use() { m_Used = true; }
        public virtual bool used => m_Used;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        private EventSystem currentInputModule;
        public GameObject selectedObject
        {
            get => currentInputModule != null ? currentInputModule.currentSelectedGameObject : null;
            set { if (currentInputModule != null) currentInputModule.SetSelectedGameObject(value); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
    }

    /// <summary>
    /// The numbers match Unity's enum, but Scroll, UpdateSelected, Move, InitializePotentialDrag
    /// and Cancel are absent, and EventTrigger has no handlers for them.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Select = 9, Deselect = 10, BeginDrag = 13, EndDrag = 14, Submit = 15
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        private void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in m_Delegates.ToArray())
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Run(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Run(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Run(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Run(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Run(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Run(EventTriggerType.Drop, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Run(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Run(EventTriggerType.Deselect, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Run(EventTriggerType.Submit, eventData);
    }

    // Delivery of an event to the handler components of one object (active and enabled ones only), or of the first
    // object up the hierarchy that has such a handler.
    public static class ExecuteEvents
    {
        private static bool ShouldSend(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || (b.enabled && b.gameObject.activeInHierarchy);
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c != null && c is T h && ShouldSend(c)) list.Add(h);
            return list;
        }

        /// <summary>
        /// Takes an Action on the handler, where Unity's Execute takes the event data and a
        /// delegate of handler and data. Unity catches and logs handler exceptions, but here they
        /// are not caught, so they stop the remaining handlers and reach the caller.
        /// </summary>
        public static bool Execute<T>(GameObject target, Action<T> functor) where T : class, IEventSystemHandler
        {
            List<T> list = Handlers<T>(target);
            foreach (T h in list) functor(h);
            return list.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : class, IEventSystemHandler
        {
            GameObject h = GetEventHandler<T>(root);
            if (h != null) Execute(h, functor);
            return h;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        public static EventSystem current
        {
            get
            {
                // Found lazily with FindObjectOfType and kept until replaced; Unity instead
                // returns the first of its enabled event systems, and none once they are all
                // disabled.
                if (s_Current == null) s_Current = FindObjectOfType<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        [NonSerialized] private GameObject m_Selected;
        [NonSerialized] private bool m_SelectionGuard;
        public GameObject currentSelectedGameObject => m_Selected;

        private void OnEnable() { s_Current = this; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // A reentrant call is ignored silently here, whereas Unity logs an error when asked to
            // select while a selection is in progress.
            if (m_SelectionGuard || selected == m_Selected) return;
            m_SelectionGuard = true;
            BaseEventData data = new BaseEventData(this);
            GameObject old = m_Selected;
            ExecuteEvents.Execute<IDeselectHandler>(old, h => h.OnDeselect(data));
            m_Selected = selected;
            ExecuteEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
            m_SelectionGuard = false;
        }

        // ---- host-facing pointer helpers (touch semantics: the pointer enters on press and leaves on release) ----

        private static PointerEventData s_Held;      // a drag kept pressed between calls
        private static PointerEventData s_Mouse;     // the hover pointer

        internal static void ResetPointers() { s_Held = null; s_Mouse = null; s_Current = null; }

        // Whether a pointer can reach the object: active, and no CanvasGroup above it blocks raycasts.
        private static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }

        private static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> l = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) l.Add(t.gameObject);
            return l;
        }

        // Exit for the old object and its parents that are not parents of the new one, then enter for the new chain.
        private static void MoveHover(PointerEventData d, GameObject to)
        {
            if (d.pointerEnter == to) return;
            List<GameObject> oldC = Chain(d.pointerEnter), newC = Chain(to);
            foreach (GameObject g in oldC)
                if (!newC.Contains(g)) ExecuteEvents.Execute<IPointerExitHandler>(g, h => h.OnPointerExit(d));
            d.pointerEnter = to;
            foreach (GameObject g in newC)
                if (!oldC.Contains(g)) ExecuteEvents.Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(d));
        }

        private static PointerEventData Press(GameObject go, Vector2 pos)
        {
            PointerEventData d = new PointerEventData(current) { position = pos, pressPosition = pos, eligibleForClick = true };
            MoveHover(d, go);
            EventSystem es = current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(d));
            d.pointerPress = pressed ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            return d;
        }

        private static void Release(PointerEventData d, GameObject over)
        {
            ExecuteEvents.Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
            if (d.pointerPress != null && d.eligibleForClick && d.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                ExecuteEvents.Execute<IPointerClickHandler>(d.pointerPress, h => h.OnPointerClick(d));
            if (d.pointerDrag != null && d.dragging)
            {
                if (over != null && Reachable(over)) ExecuteEvents.ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(d));
                ExecuteEvents.Execute<IEndDragHandler>(d.pointerDrag, h => h.OnEndDrag(d));
            }
            d.pointerPress = null;
            d.pointerDrag = null;
            d.dragging = false;
            MoveHover(d, null);
        }

        // Taps the object: enter, down (selects an interactable Selectable), up, click (a Button's onClick, a Toggle's flip), exit.
        // False when the object cannot be reached (inactive, or under a CanvasGroup that blocks raycasts).
        public static bool Click(GameObject go) // host
        {
            if (!Reachable(go)) return false;
            Release(Press(go, go.transform.position), go);
            return true;
        }

        // Presses on `from`, drags to `toPosition` (begin-drag at from's position, then one drag step), and unless
        // release is false lets go over `to` (drop on `to`, end-drag on the dragged object). With from == null it goes
        // on with the drag kept from an earlier call made with release false.
        public static bool Drag(GameObject from, GameObject to, Vector2 toPosition, bool release = true) // host
        {
            PointerEventData d = s_Held;
            if (from != null)
            {
                if (s_Held != null) { s_Held = null; Release(d, null); }
                if (!Reachable(from)) return false;
                d = Press(from, from.transform.position);
                if (d.pointerDrag != null)
                {
                    ExecuteEvents.Execute<IBeginDragHandler>(d.pointerDrag, h => h.OnBeginDrag(d));
                    d.dragging = true;
                }
            }
            if (d == null) return false;
            if (d.dragging && d.pointerPress != d.pointerDrag)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(d.pointerPress, h => h.OnPointerUp(d));
                d.eligibleForClick = false;
                d.pointerPress = null;
            }
            d.delta = toPosition - d.position;
            d.position = toPosition;
            if (d.dragging) ExecuteEvents.Execute<IDragHandler>(d.pointerDrag, h => h.OnDrag(d));
            if (release) { s_Held = null; Release(d, to); }
            else s_Held = d;
            return true;
        }

        // Moves a hovering (mouse) pointer onto the object, or off everything with null.
        public static void Hover(GameObject go) // host
        {
            if (s_Mouse == null) s_Mouse = new PointerEventData(current);
            if (go != null && !Reachable(go)) go = null;
            if (go != null) s_Mouse.position = go.transform.position;
            MoveHover(s_Mouse, go);
        }
    }
}
