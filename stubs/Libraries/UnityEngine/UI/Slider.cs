// Stand-in for Unity's Slider (UnityEngine.UI): value clamped to [minValue, maxValue] (rounded with
// wholeNumbers), onValueChanged on change, and the fill / handle rects following the value.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Slider also sets its value by dragging, clicking the track and arrow-key moves. This
    /// stub changes it only through value, normalizedValue, SetValueWithoutNotify and the range
    /// setters.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue = 0;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private bool m_WholeNumbers = false;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); UpdateVisuals(); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); UpdateVisuals(); } } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } } }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); } set { m_OnValueChanged = value; } }

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) newValue = Mathf.Round(newValue);
            return newValue;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(newValue);
        }

        private int axis { get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; } }
        private bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        /// <summary>The fill stretches from the start to the value (or sets fillAmount of a Filled
        /// image); the handle is anchored at the value.</summary>
        private void UpdateVisuals()
        {
            if (m_FillRect != null)
            {
                Image fillImage = m_FillRect.GetComponent<Image>();
                Vector2 anchorMin = Vector2.zero, anchorMax = Vector2.one;
                if (fillImage != null && fillImage.type == Image.Type.Filled) fillImage.fillAmount = normalizedValue;
                else if (reverseValue) anchorMin[axis] = 1 - normalizedValue;
                else anchorMax[axis] = normalizedValue;
                m_FillRect.anchorMin = anchorMin;
                m_FillRect.anchorMax = anchorMax;
            }
            if (m_HandleRect != null)
            {
                Vector2 anchorMin = Vector2.zero, anchorMax = Vector2.one;
                anchorMin[axis] = anchorMax[axis] = reverseValue ? 1 - normalizedValue : normalizedValue;
                m_HandleRect.anchorMin = anchorMin;
                m_HandleRect.anchorMax = anchorMax;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }
    }
}
