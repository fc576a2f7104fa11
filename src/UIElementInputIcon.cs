/*
 * A text input element that, when translated, also translates its placeholder in place if the
 * placeholder is a UI Text. Errors also turn on an outline, and HideError turns it off. Destroy
 * clears the field's value-change listeners before the base teardown.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text field led by an icon, with an error line plus outline.
/// </summary>
public class UIElementInputIcon : UIElementErrorField {
    public InputField inputField;
    public Image icon;
    public Outline errorOutline;

    public override void TranslateNow() {
        base.TranslateNow();
        if (inputField.placeholder is Text) {
            Text p = (Text)inputField.placeholder;
            p.text = p.text.Translate(TranslationFailDefault.KEY);
        }
    }

    public string GetValue() {
        return inputField.text;
    }

    public override void SetError(string errorString) {
        base.SetError(errorString);
        // An empty or null error leaves the outline as it was; only HideError turns it off.
        if (!string.IsNullOrEmpty(errorString)) errorOutline.enabled = true;
    }

    public override void HideError() {
        base.HideError();
        errorOutline.enabled = false;
    }

    public override void Destroy() {
        inputField.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
