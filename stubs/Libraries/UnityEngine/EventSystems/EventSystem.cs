// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current one and the selected
// object, sending OnDeselect / OnSelect when the selection changes.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                // An EventSystem that is not in the list is silently ignored here, unlike Unity,
                // which logs an error.
                int index = m_EventSystems.IndexOf(value);
                if (index > 0) { m_EventSystems.RemoveAt(index); m_EventSystems.Insert(0, value); }
            }
        }

        [SerializeField] private GameObject m_FirstSelected;
        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;

        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        protected override void OnEnable() { base.OnEnable(); m_EventSystems.Add(this); }
        protected override void OnDisable() { m_EventSystems.Remove(this); base.OnDisable(); }
    }
}
