// Stand-in for Unity's Toggle and ToggleGroup (UnityEngine.UI): isOn fires onValueChanged, a click
// flips it, and a group keeps at most one toggle on (at least one unless allowSwitchOff).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        /// <summary>The checkmark, shown while on.</summary>
        public Graphic graphic;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new ToggleEvent()); } set { m_OnValueChanged = value; } }

        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); PlayEffect(true); } }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // Turning off the last toggle of a group that doesn't allow it keeps it on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        protected override void Start() { base.Start(); PlayEffect(true); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff = false;
        [NonSerialized] private List<Toggle> m_Toggles;

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        private List<Toggle> toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

        protected override void Start() { EnsureValidState(); base.Start(); }
        protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }

        private void ValidateToggleIsInGroup(Toggle toggle)
        {
            if (toggle == null || !toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
        }

        /// <summary>Turns the group's other toggles off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            ValidateToggleIsInGroup(toggle);
            foreach (Toggle t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }

        /// <summary>Without allowSwitchOff, turns the first toggle on if none is; keeps only the
        /// first of several on.</summary>
        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
            {
                toggles[0].isOn = true;
                NotifyToggleOn(toggles[0]);
            }
            IEnumerable<Toggle> activeToggles = ActiveToggles();
            if (activeToggles.Count() > 1)
            {
                Toggle firstActive = GetFirstActiveToggle();
                foreach (Toggle t in activeToggles.ToArray())
                    if (t != firstActive) t.isOn = false;
            }
        }

        public bool AnyTogglesOn() { return toggles.Find(x => x.isOn) != null; }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(x => x.isOn); }

        public Toggle GetFirstActiveToggle() { return ActiveToggles().FirstOrDefault(); }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in toggles.ToArray())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }
}
