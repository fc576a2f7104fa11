/*
 * A label element whose setters return the element so calls can be chained. TranslateNow replaces
 * the label's current text with its translation.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text row with chainable colour, alignment and appended rich text.
/// </summary>
public class UIElementLabel : UIElementBase {
    public Text label;

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public UIElementLabel setColor(Color c) {
        label.color = c;
        return this;
    }

    public UIElementLabel SetAnchor(TextAnchor anchor) {
        label.alignment = anchor;
        return this;
    }

    public UIElementLabel AppendText(string text) {
        // Text appended here becomes part of the label, so a later TranslateNow passes the whole
        // combined string to Translate.
        label.text = label.text + text;
        return this;
    }
}
