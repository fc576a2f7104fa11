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
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private TMP_Text m_ItemText;
        [SerializeField] private Image m_ItemImage;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; RefreshShownValue(); } }
        public TMP_Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }

        public List<OptionData> options
        {
            get { return m_Options ?? (m_Options = new List<OptionData>()); }
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } set { m_OnValueChanged = value; } }

        public int value { get { return m_Value; } set { Set(value); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int value, bool sendCallback = true)
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        /// <summary>Shows the chosen option's text and image in the caption (the placeholder while
        /// there are no options).</summary>
        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = options.Count == 0;
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        protected override void Start() { base.Start(); RefreshShownValue(); }
    }
}
