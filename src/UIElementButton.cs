/*
 * Wraps a Unity Button with an optional icon and a label. Each click is forwarded to one onClick
 * callback that receives the element itself, so a shared handler can read its id.
 */
using UnityEngine;
using Drarelin;
using UnityEngine.UI;
using System;

public class UIElementButton : UIElementBase {
    public string id = string.Empty;
    public Button button;
    public Image icon;
    public Text label;
    public Action<UIElementButton> onClick;

    override public void Awake() {
        base.Awake();
        // Takes the first child Text, replacing whatever was assigned in the inspector.
        this.label = this.GetComponentInChildren<Text>();
        if (this.icon != null) {
            this.icon.gameObject.SetActive(false);
        }
        // Added once here; Destroy removes every listener on the button, including this one.
        button.onClick.AddListener(OnClick);
    }

    public override void TranslateNow() {
        base.TranslateNow();
        // The label's current text is used as the translation key.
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
            // Loads from Resources under ui/sprites; a null or empty name hides the icon instead.
            this.icon.overrideSprite = Resources.Load<Sprite>("ui/sprites/" + name);
            this.icon.gameObject.SetActive(true);
        } else {
            this.icon.gameObject.SetActive(false);
        }
    }

    public UIElementButton SetButtonColor(Color c) {
        button.targetGraphic.color = c;
        return this;
    }

    public UIElementButton setOnClick(Action<UIElementButton> action, string buttonId = null) {
        // buttonId defaults to null, so omitting it replaces the id with null, not an empty
        // string.
        this.id = buttonId;
        this.onClick = action;

        return this;
    }

    public UIElementButton SetLabelColor(Color c) {
        label.color = c;
        return this;
    }

    public override void Destroy() {
        button.onClick.RemoveAllListeners();
        base.Destroy();
    }


}
