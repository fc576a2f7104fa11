using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar whose fill runs from minNormalizedValue (at 0) to maxNormalizedValue (at 1), so
/// with 0.1..1 an empty progress still shows a tenth of the bar.
/// </summary>
public class UIElementProgress : UIElementBase {
    public Slider bar;
    public Text valueText;

    public float minNormalizedValue = 0f;
    public float maxNormalizedValue = 1f;

    protected float value;

    public float Value { get { return value; } }

    public void SetValue(float v) {
        this.value = Mathf.Clamp01(v);
        bar.normalizedValue = Mathf.Lerp(minNormalizedValue, maxNormalizedValue, this.value);
        if (valueText != null) {
            valueText.text = Mathf.FloorToInt(this.value * 100f) + "%";
        }
    }
}
