using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A list to pick one entry from, with an optional label.
/// </summary>
public class UIElementDropDown : UIElementBase {
    public TMP_Dropdown tmpdropdown;
    public Text label;
    public List<string> options;

    public void SetOptions(List<string> options) {
        this.options = options;
        tmpdropdown.ClearOptions();
        tmpdropdown.AddOptions(options);
    }

    public int GetValue() {
        return tmpdropdown.value;
    }

    /// <summary>
    /// The picked entry's text, or null when the list is empty.
    /// </summary>
    public string GetSelectedOption() {
        int i = tmpdropdown.value;
        return (options != null && i >= 0 && i < options.Count) ? options[i] : null;
    }

    public override void Destroy() {
        tmpdropdown.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
