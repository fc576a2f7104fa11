/*
 * A toggle element that reads its state through isOn and translates its label in place. On Destroy
 * it clears the toggle's value-change listeners before the base teardown.
 */
using Drarelin;
using UnityEngine.UI;

/// <summary>
/// One labelled on/off switch.
/// </summary>
public class UIElementToggle : UIElementErrorField {
    public Toggle toggle;
    public Text label;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public bool isOn { get { return toggle.isOn; } }

    public override void Destroy() {
        toggle.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
