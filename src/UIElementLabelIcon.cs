/*
 * An icon-and-text element: TranslateNow translates the label text in place, and setColor returns
 * the element for chaining.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text row led by an icon.
/// </summary>
public class UIElementLabelIcon : UIElementBase {
    public Image icon;
    public Text label;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public UIElementLabelIcon setColor(Color c) {
        label.color = c;
        return this;
    }
}
