// Stand-in for Unity's InputField (UnityEngine.UI): the text (setting it validates each character,
// applies characterLimit and fires onValueChanged), the label and placeholder it drives, focus
// (ActivateInputField / DeactivateInputField, which fires onEndEdit) and the content types.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private char m_AsteriskChar = '*';
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit = 0;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private bool m_ReadOnly = false;
        [SerializeField] protected string m_Text = string.Empty;

        [NonSerialized] private OnValidateInput m_OnValidateInput;
        [NonSerialized] private bool m_AllowInput, m_WasCanceled;
        [NonSerialized] private int m_CaretPosition, m_CaretSelectPosition;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public bool isFocused { get { return m_AllowInput; } }
        /// <summary>
        /// Nothing in this stub ever sets m_WasCanceled, so this always reads false; in Unity,
        /// pressing Escape while editing sets it.
        /// </summary>
        public bool wasCanceled { get { return m_WasCanceled; } }

        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; SetToCustom(); } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; SetToCustom(); } }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretPosition = m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }
        public int selectionAnchorPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretSelectPosition; } set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }

        public string text { get { return m_Text; } set { SetText(value, true); } }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        /// <summary>Each character goes through onValidateInput (or the content type's validation)
        /// and the limit, as when typed.</summary>
        protected void SetText(string value, bool sendCallback)
        {
            if (text == value) return;
            string val = value == null ? "" : value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) val = val.Replace("\n", "").Replace("\t", "");
            if (onValidateInput != null || characterValidation != CharacterValidation.None)
            {
                m_Text = "";
                OnValidateInput validatorMethod = onValidateInput ?? Validate;
                int charactersToCheck = characterLimit > 0 ? Math.Min(characterLimit, val.Length) : val.Length;
                for (int i = 0; i < charactersToCheck; ++i)
                {
                    char c = validatorMethod(m_Text, m_Text.Length, val[i]);
                    if (c != 0) m_Text += c;
                }
            }
            else
            {
                m_Text = characterLimit > 0 && val.Length > characterLimit ? val.Substring(0, characterLimit) : val;
            }
            // Unity moves the caret only when it lies past the end of the new text; here, setting
            // any text puts both caret and selection at its end.
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            if (sendCallback) onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>Shows the text (masked for passwords) and the placeholder only while empty.</summary>
        protected void UpdateLabel()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent != null)
                m_TextComponent.text = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
        }

        /// <summary>
        /// Unity only schedules activation for its next LateUpdate and also refuses a
        /// non-interactable field or a text component without a font; here isFocused turns true at
        /// once, and only a missing text component or an inactive field blocks it.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !isActiveAndEnabled) return;
            m_AllowInput = true;
            m_WasCanceled = false;
            caretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            onEndEdit.Invoke(m_Text);
        }

        public void MoveTextEnd(bool shift) { if (shift) m_CaretSelectPosition = m_Text.Length; else caretPosition = m_Text.Length; }
        public void MoveTextStart(bool shift) { if (shift) m_CaretSelectPosition = 0; else caretPosition = 0; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); if (IsInteractable()) ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }

        protected override void OnEnable() { base.OnEnable(); if (m_Text == null) m_Text = string.Empty; UpdateLabel(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        private void EnforceContentType()
        {
            switch (contentType)
            {
                case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
            }
            UpdateLabel();
        }

        private void SetToCustomIfContentTypeIsNot(params ContentType[] allowedContentTypes)
        {
            if (Array.IndexOf(allowedContentTypes, contentType) < 0) SetToCustom();
        }

        private void SetToCustom() { if (contentType != ContentType.Custom) m_ContentType = ContentType.Custom; UpdateLabel(); }

        /// <summary>The built-in character validation: returns the character to insert, or 0 to drop it.</summary>
        protected char Validate(string text, int pos, char ch)
        {
            if (characterValidation == CharacterValidation.None || !enabled) return ch;
            if (characterValidation == CharacterValidation.Integer || characterValidation == CharacterValidation.Decimal)
            {
                // Unity also accepts a digit or a leading '-' when the current selection covers
                // the start or the dash; this stub consults no selection, so only pos and text
                // decide.
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                if (!cursorBeforeDash)
                {
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    if ((ch == '.' || ch == ',') && characterValidation == CharacterValidation.Decimal && !text.Contains(".") && !text.Contains(",")) return ch;
                }
            }
            else if (characterValidation == CharacterValidation.Alphanumeric)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
            }
            else if (characterValidation == CharacterValidation.Name)
            {
                char prev = pos > 0 ? text[pos - 1] : ' ';
                if (char.IsLetter(ch))
                {
                    // Capital at the start of each word, lower case inside it.
                    if (char.IsLower(ch) && prev == ' ') return char.ToUpper(ch);
                    if (char.IsUpper(ch) && prev != ' ' && prev != '\'') return char.ToLower(ch);
                    return ch;
                }
                if (ch == '\'' && prev != ' ' && prev != '\'' && !text.Contains("'")) return ch;
                if (ch == ' ' && pos != 0 && prev != ' ' && prev != '\'') return ch;
            }
            else if (characterValidation == CharacterValidation.EmailAddress)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                if (ch == '@' && text.IndexOf('@') == -1) return ch;
                if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                if (ch == '.')
                {
                    char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                    char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
                    if (lastChar != '.' && nextChar != '.') return ch;
                }
            }
            return (char)0;
        }
    }
}
