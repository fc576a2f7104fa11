// Stand-in for Unity's event data classes (UnityEngine.EventSystems): AbstractEventData,
// BaseEventData and PointerEventData, as passed to the event handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        /// <summary>
        /// This defaults to 0 here, unlike Unity, whose PointerEventData constructor sets it to -1.
        /// </summary>
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        private GameObject m_PointerPress;
        /// <summary>Setting a new pressed object keeps the previous one in lastPress.</summary>
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } }
        }

        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
    }
}
