using UnityEngine.UI;

/// <summary>
/// A line that shows an element's error message, empty when there is none.
/// </summary>
public class UIElementErrorLabel : UIElementBase {
    public Text label;

    public override void SetError(string errorString) {
        base.SetError(errorString);
        label.text = errorString;
    }

    public override void HideError() {
        base.HideError();
        label.text = string.Empty;
    }
}
