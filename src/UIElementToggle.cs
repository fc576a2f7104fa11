using Drarelin;
using UnityEngine.UI;

/// <summary>
/// One labelled on/off switch.
/// </summary>
public class UIElementToggle : UIElementBase {
    public Toggle toggle;
    public Text label;
    public Text errorField;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public bool isOn { get { return toggle.isOn; } }

    public override void SetError(string errorString) {
        base.SetError(errorString);
        if (errorField != null && !string.IsNullOrEmpty(errorString)) errorField.text = errorString;
    }

    public override void HideError() {
        base.HideError();
        if (errorField != null) errorField.text = string.Empty;
    }

    public override void Destroy() {
        toggle.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
