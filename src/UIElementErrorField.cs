using UnityEngine.UI;

/// <summary>
/// A form element that shows its error in a text of its own, cleared when the error goes.
/// </summary>
public class UIElementErrorField : UIElementBase {
    public Text errorField;

    public override void SetError(string errorString) {
        base.SetError(errorString);
        if (errorField != null && !string.IsNullOrEmpty(errorString)) errorField.text = errorString;
    }

    public override void HideError() {
        base.HideError();
        if (errorField != null) errorField.text = string.Empty;
    }
}
