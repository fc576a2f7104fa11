using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two exclusive choices under an optional group label (e.g. gender, yes/no questions). Neither
/// is on at first.
/// </summary>
public class UIElementToggleGroup : UIElementErrorField {
    public Text groupLabel;
    public Toggle toggle1;
    public Text label1;
    public Toggle toggle2;
    public Text label2;
    public ToggleGroup group;

    public string id1;
    public string id2;

    public override void Awake() {
        base.Awake();
        if (group != null) {
            toggle1.group = group;
            toggle2.group = group;
        }
    }

    public override void TranslateNow() {
        base.TranslateNow();
        if (groupLabel != null) groupLabel.text = groupLabel.text.Translate(TranslationFailDefault.KEY);
        label1.text = label1.text.Translate(TranslationFailDefault.KEY);
        label2.text = label2.text.Translate(TranslationFailDefault.KEY);
    }

    public void removeGroupLabel() {
        if (groupLabel != null) {
            Object.Destroy(groupLabel.gameObject);
            groupLabel = null;
        }
    }

    public bool hasSelection { get { return toggle1.isOn || toggle2.isOn; } }

    public bool IsFirstSelected() {
        return toggle1.isOn;
    }

    /// <summary>
    /// The id of the choice that is on, or null when neither is.
    /// </summary>
    public string selectedIDString() {
        if (toggle1.isOn) return id1;
        if (toggle2.isOn) return id2;
        return null;
    }

    /// <summary>
    /// The choice that is on as a number: its id when the id is one (e.g. gender "1"/"2"), else its
    /// position (1 or 2); 0 when neither is on.
    /// </summary>
    public int selectedID() {
        string id = selectedIDString();
        if (id == null) return 0;
        int v;
        if (int.TryParse(id, out v)) return v;
        return toggle1.isOn ? 1 : 2;
    }

    public override void Destroy() {
        toggle1.onValueChanged.RemoveAllListeners();
        toggle2.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
