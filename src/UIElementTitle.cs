using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Heading row: one translatable label with chainable alignment, colour and left padding.
/// </summary>
public class UIElementTitle : UIElementBase {
    public Text label;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public UIElementTitle setAlignement(TextAnchor anchor) {
        label.alignment = anchor;
        return this;
    }

    public UIElementTitle setColor(Color c) {
        label.color = c;
        return this;
    }

    /// <summary>
    /// Padding as a fraction of the row's width: 0.15 moves the label's left edge to 15 percent.
    /// </summary>
    public UIElementTitle setPaddingLeft(float fraction) {
        RectTransform r = label.GetComponent<RectTransform>();
        r.anchorMin = new Vector2(Mathf.Clamp01(fraction), r.anchorMin.y);
        return this;
    }
}
