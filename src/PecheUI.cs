/*
 * Holds multiplier, gain and weight labels plus a shine object; ResetUI blanks the three labels
 * and leaves the shine untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class PecheUI : ActivityUI {
    public Text multiplierText;
    public Text gainText;
    public Text weightText;
    public GameObject shine;

    public void ResetUI() {
        multiplierText.text = string.Empty;
        gainText.text = string.Empty;
        weightText.text = string.Empty;
    }
}
