using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list of choices (UIElementSingleToggle, each a sibling in the form) with one error line;
/// exclusive when it has a ToggleGroup. Destroying it removes its choices and error line too.
/// </summary>
public class UIElementToggleMultiple : UIElementBase {
    public ToggleGroup group;
    public UIElementErrorLabel error;
    public UIElementSingleToggle[] singles;

    public List<string> GetSelectedIDs() {
        List<string> ids = new List<string>();
        if (singles == null) return ids;
        foreach (UIElementSingleToggle s in singles) {
            if (s != null && s.toggle.isOn) ids.Add(s.name);
        }
        return ids;
    }

    public bool IsFirstSelected() {
        return singles != null && singles.Length > 0 && singles[0].toggle.isOn;
    }

    /// <summary>
    /// Index of the first choice that is on, -1 when none is.
    /// </summary>
    public int GetSelectedIndex() {
        if (singles == null) return -1;
        for (int i = 0; i < singles.Length; i++) {
            if (singles[i] != null && singles[i].toggle.isOn) return i;
        }
        return -1;
    }

    public override void TranslateNow() {
        base.TranslateNow();
        if (singles == null) return;
        foreach (UIElementSingleToggle s in singles) {
            if (s != null) s.TranslateNow();
        }
    }

    public override void SetError(string errorString) {
        base.SetError(errorString);
        if (error != null && !string.IsNullOrEmpty(errorString)) error.SetError(errorString);
    }

    public override void HideError() {
        base.HideError();
        if (error != null) error.HideError();
    }

    public override void Destroy() {
        if (singles != null) {
            foreach (UIElementSingleToggle s in singles) {
                if (s != null && !s.destroyed) {
                    s.Destroy();
                    Object.Destroy(s.gameObject);
                }
            }
        }
        if (error != null) {
            Object.Destroy(error.gameObject);
        }
        base.Destroy();
    }
}
