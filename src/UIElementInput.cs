using System;
using System.Globalization;
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text field with an optional label and an error line plus outline.
/// </summary>
public class UIElementInput : UIElementErrorField {
    public InputField inputField;
    public Text label;
    public Outline errorOutline;

    public override void Awake() {
        base.Awake();
        if (this.errorOutline != null) {
            this.errorOutline.enabled = false;
        }
    }

    public override void TranslateNow() {
        base.TranslateNow();
        if (label != null) {
            label.text = label.text.Translate(TranslationFailDefault.KEY);
        }
        if (inputField.placeholder is Text) {
            Text p = (Text)inputField.placeholder;
            p.text = p.text.Translate(TranslationFailDefault.KEY);
        }
    }

    /// <summary>
    /// Copies the placeholder into the field so the hint becomes the value.
    /// </summary>
    public UIElementInput prefill() {
        if (inputField.placeholder is Text) {
            inputField.text = ((Text)inputField.placeholder).text;
        }
        return this;
    }

    public string GetValue() {
        return inputField.text;
    }

    /// <summary>
    /// 0 when the text is not a whole number.
    /// </summary>
    public int GetInt() {
        int v;
        return int.TryParse(inputField.text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
    }

    /// <summary>
    /// Reads "7.5" or "7,5"; 0 when the text is not a number.
    /// </summary>
    public float GetFloat() {
        float v;
        string s = (inputField.text ?? string.Empty).Replace(',', '.');
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
    }

    public override void SetError(string errorString) {
        base.SetError(errorString);
        if (!string.IsNullOrEmpty(errorString) && errorOutline != null) errorOutline.enabled = true;
    }

    public override void HideError() {
        base.HideError();
        if (errorOutline != null) errorOutline.enabled = false;
    }

    public override void Destroy() {
        inputField.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
