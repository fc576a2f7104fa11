/*
 * Works the same way as the button element, but its label is a TextMeshProUGUI. A click forwards
 * this instance to the single onClick callback, and the id is set through setOnClick.
 */
using System;
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIElementClickableText : UIElementBase {
    public string id = string.Empty;
    public Button button;
    public Image icon;
    public TextMeshProUGUI label;
    public Action<UIElementClickableText> onClick;

    override public void Awake() {
        base.Awake();
        // Takes the first TextMeshProUGUI child, replacing any inspector value.
        this.label = this.GetComponentInChildren<TextMeshProUGUI>();
        if (this.icon != null) {
            this.icon.gameObject.SetActive(false);
        }

        // The only listener added; Destroy clears all of them.
        button.onClick.AddListener(OnClick);
    }

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    void OnClick() {
        if (this.onClick != null) {
            this.onClick(this);
        }
    }

    public void SetIconSprite(string name = null) {
        if (this.icon == null) {
            return;
        }

        if (!string.IsNullOrEmpty(name)) {
            // A null or empty name hides the icon rather than loading anything.
            this.icon.overrideSprite = Resources.Load<Sprite>("ui/sprites/" + name);
            this.icon.gameObject.SetActive(true);
        } else {
            this.icon.gameObject.SetActive(false);
        }
    }

    public UIElementClickableText SetButtonColor(Color c) {
        button.targetGraphic.color = c;
        return this;
    }

    public UIElementClickableText setOnClick(Action<UIElementClickableText> action, string buttonId = null) {
        // Omitting buttonId sets id to null rather than an empty string.
        this.id = buttonId;
        this.onClick = action;

        return this;
    }

    public UIElementClickableText SetLabelColor(Color c) {
        label.color = c;
        return this;
    }

    public override void Destroy() {
        button.onClick.RemoveAllListeners();
        base.Destroy();
    }


}
