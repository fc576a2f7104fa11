// Stand-in for TextMeshPro's TMP_Dropdown (TMPro): the options, the chosen index (setting it clamps
// it, shows it in the caption and fires onValueChanged). The pop-up list isn't built here: a choice
// is made by setting value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Setting a value equal to the current one, or any value while there are no options, changes
    /// nothing and fires no event. ClearOptions and AddOptions only refresh the caption and never
    /// invoke onValueChanged.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }

        public List<OptionData> options
        {
            get { return m_Options ?? (m_Options = new List<OptionData>()); }
        }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Shows the chosen option's text in the caption.</summary>
        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
        }

        public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        protected override void Start() { base.Start(); RefreshShownValue(); }
    }
}
