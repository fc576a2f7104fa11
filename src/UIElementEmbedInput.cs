using System.Globalization;
using Drarelin;
using UnityEngine.UI;

/// <summary>
/// A number field set inside a sentence: label1, the field, label2 (e.g. "I smoke [20] a day").
/// The "monoembedinput" view has only label2.
/// </summary>
public class UIElementEmbedInput : UIElementErrorField {
    public Text label1;
    public InputField input;
    public Text label2;

    public override void TranslateNow() {
        base.TranslateNow();
        if (label1 != null) label1.text = label1.text.Translate(TranslationFailDefault.KEY);
        if (label2 != null) label2.text = label2.text.Translate(TranslationFailDefault.KEY);
    }

    public string GetValue() {
        return input.text;
    }

    /// <summary>
    /// 0 when the text is not a whole number.
    /// </summary>
    public int GetInt() {
        int v;
        return int.TryParse(input.text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
    }

    /// <summary>
    /// Reads "7.5" or "7,5"; 0 when the text is not a number.
    /// </summary>
    public float GetFloat() {
        float v;
        string s = (input.text ?? string.Empty).Replace(',', '.');
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
    }

    public override void Destroy() {
        input.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
