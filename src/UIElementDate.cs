/*
 * Date input in dd/MM/yyyy form. Typing is limited to digits and slashes, up to ten characters.
 * SetDate writes a clamped date into the text or the placeholder, and GetDate parses the text back
 * with the invariant culture. The calendar button forwards to the callback set by
 * SetOnButtonClick, and SetError/HideError drive an error text and outline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

public class UIElementDate : UIElementBase {

    /// <summary>
    /// The only characters the input accepts; the format's slashes are typed by hand.
    /// </summary>
    protected static char[] validChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '/' };

    public Button calendarButton;
    public InputField dateText;

    public Text errorText;
    public Outline errorOutline;

    public Text label;

    protected bool hasMinimumDate = false;
    protected DateTime minimumDate;

    protected System.Action<UIElementDate> OnClickAction;

    public UIElementDate SetMinimumDate(DateTime d) {
        this.minimumDate = d;
        this.hasMinimumDate = true;
        return this;
    }

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public UIElementDate prefill() {
        // Casts the placeholder to Text, so a placeholder of any other type throws here.
        this.dateText.text = ((Text)this.dateText.placeholder).text;
        return this;
    }

    public override void Awake() {
        base.Awake();

        this.errorOutline.enabled = false;

        calendarButton.onClick.AddListener(OnButton);
        dateText.onValueChanged.AddListener(OnDateChange);
        dateText.onValidateInput += OnValidateInput;
    }

    public UIElementDate SetOnButtonClick(System.Action<UIElementDate> action) {
        this.OnClickAction = action;
        return this;
    }

    void OnButton() {
        if (this.OnClickAction != null) {
            this.OnClickAction(this);
        }
    }

    protected string lastValue;

    protected char OnValidateInput(string text, int charIndex, char addedChar) {
        // The whole text plus the new character must fit ten characters; "01/02/2020" is already
        // ten, so an eleventh is dropped by returning the null character.
        if (Array.IndexOf(validChars, addedChar) > -1 && (text + addedChar).Length <= 10 ) {
            return addedChar;
        } else {
            return '\0';
        }
    }

    void OnDateChange(string value) {
        // Mirrors the latest text on every edit.
        this.lastValue = value;
    }

    public void SetDate(DateTime d, bool force = false, bool placeholderText = false) {
        if (!force) {
            // Without force, a date later than minimumDate is replaced by it and written straight
            // to the text, skipping the placeholder option. For example, minimum 01/01/2000 and d
            // 05/03/2010 give "01/01/2000".
            if (this.hasMinimumDate && d > minimumDate) {
                this.dateText.text = this.minimumDate.ToString("dd/MM/yyyy");
                return;
            }

            // Future dates are clamped to the current local time.
            if (d > DateTime.Now) {
                d = DateTime.Now;
            }
        }

        // The placeholder is used only when it is a legacy Text; otherwise the date goes into the
        // text itself.
        if (placeholderText && this.dateText.placeholder is Text) {
            ((Text)this.dateText.placeholder).text = d.ToString("dd/MM/yyyy");
        } else {
            this.dateText.text = d.ToString("dd/MM/yyyy");
        }
    }

    public override void HideError() {
        base.HideError();
        this.errorText.text = null;
        this.errorOutline.enabled = false;
    }

    public override void SetError(string errorString) {
        base.SetError(errorString);
        this.errorText.text = errorString;
        // The outline shows only for a non-empty message.
        this.errorOutline.enabled = !string.IsNullOrEmpty(errorString);
    }

    public bool IsValidDate() {
        bool res = true;

        try {
            // ParseExact throws on empty or malformed text such as "31/02/2020"; the exception is
            // logged and the result becomes false.
            DateTime.ParseExact(dateText.text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        } catch(Exception e) {
            Debug.Log(e);
            res = false;
        }

        return res;
    }

    public KeyValuePair<bool, DateTime> GetDate() {
        if (!this.IsValidDate()) {
            // The false flag marks the DateTime as a filler value, not user input.
            return new KeyValuePair<bool, DateTime>(false, DateTime.UtcNow);
        }

        if (String.IsNullOrEmpty(this.dateText.text)) {
            if (this.hasMinimumDate) {
                return new KeyValuePair<bool, DateTime>(false, this.minimumDate);
            } else {
                return new KeyValuePair<bool, DateTime>(false, DateTime.UtcNow);
            }
        }
        // True only here, when the text parsed as an exact date.
        return new KeyValuePair<bool, DateTime>(true, DateTime.ParseExact(dateText.text, "dd/MM/yyyy", CultureInfo.InvariantCulture));
    }

    public void removeLabel() {
        RectTransform r = this.dateText.GetComponent<RectTransform>();
        r.anchorMin = new Vector2(0, 0);
        // The input's anchors are widened to 80% of the width before the label is destroyed.
        r.anchorMax = new Vector2(0.8f, 1);
        Destroy(this.label.gameObject);
    }

    public override void Destroy() {
        calendarButton.onClick.RemoveAllListeners();
        // Listeners and the callback are cleared before the base sets the destroyed flag.
        dateText.onValueChanged.RemoveAllListeners();

        this.OnClickAction = null;

        base.Destroy();
    }


}
