using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One choice of a UIElementToggleMultiple; its name is the choice's id.
/// </summary>
public class UIElementSingleToggle : UIElementBase {
    public Toggle toggle;
    public Text label;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    /// <summary>
    /// Makes the choice unavailable: switched off, not clickable, label greyed.
    /// </summary>
    public void Disable() {
        toggle.isOn = false;
        toggle.interactable = false;
        Color c = label.color;
        c.a = 0.4f;
        label.color = c;
    }

    public override void Destroy() {
        toggle.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
