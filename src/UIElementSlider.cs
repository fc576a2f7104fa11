/*
 * A slider element: GetValue reads the slider directly. removeLabels destroys both end labels, and
 * Destroy drops the value-change listeners before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slider with a label at each end.
/// </summary>
public class UIElementSlider : UIElementBase {
    public Slider slider;
    public Text labelMin;
    public Text labelMax;

    public void removeLabels() {
        if (labelMin != null) Object.Destroy(labelMin.gameObject);
        if (labelMax != null) Object.Destroy(labelMax.gameObject);
        // The fields are cleared, so a second call finds nulls and destroys nothing.
        labelMin = null;
        labelMax = null;
    }

    public float GetValue() {
        return slider.value;
    }

    public override void Destroy() {
        slider.onValueChanged.RemoveAllListeners();
        base.Destroy();
    }
}
