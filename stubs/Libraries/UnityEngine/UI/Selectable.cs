// Stand-in for Unity's Selectable and ColorBlock (UnityEngine.UI): interactable (also blocked by a
// CanvasGroup above), target graphic, selection, pointer state and the color-tint transition.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_SelectedColor, m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier, m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color32(255, 255, 255, 255),
                    m_HighlightedColor = new Color32(245, 245, 245, 255),
                    m_PressedColor = new Color32(200, 200, 200, 255),
                    m_SelectedColor = new Color32(245, 245, 245, 255),
                    m_DisabledColor = new Color32(200, 200, 200, 128),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f
                };
            }
        }
    }

    /// <summary>
    /// Unity's Selectable also has navigation and hover handling, which this stub lacks.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        [NonSerialized] private bool m_PointerDown, m_HasSelection;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        /// <summary>Interactable and no enabled CanvasGroup above (up to one that ignores its
        /// parents) forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>
        /// Unity also requires the pointer to be inside the control. With no enter or exit tracking
        /// here, a held press still counts after the pointer leaves.
        /// </summary>
        protected bool IsPressed() { return IsActive() && m_PointerDown; }

        protected SelectionState currentSelectionState
        {
            get
            {
                // Highlighted is never returned here because nothing tracks the pointer entering
                // or leaving. Unity's Selectable goes Highlighted on hover.
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_PointerDown) return SelectionState.Pressed;
                if (m_HasSelection) return SelectionState.Selected;
                return SelectionState.Normal;
            }
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unity also skips selecting when the navigation mode is None. With no navigation
            // here, any press on an interactable control selects it.
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_PointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_PointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; DoStateTransition(currentSelectionState, false); }

        /// <summary>ColorTint tints the target graphic with the state's color (its render tint, not
        /// its color). The other transitions have nothing to show here.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || m_Transition != Transition.ColorTint || m_TargetGraphic == null) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        private void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, true); }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) m_HasSelection = true;
            m_PointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            // Unity also resets a ColorTint to white at once on disable. Here the target graphic
            // keeps its last tint.
            m_PointerDown = false;
            m_HasSelection = false;
            base.OnDisable();
        }

        protected override void OnCanvasGroupChanged() { OnSetProperty(); }
    }
}
