/*
 * A time display element: SetTime stores hour and minute and formats them, and the setters return
 * the element for chaining. Awake connects the button to OnButton, which passes the element to the
 * stored action. Destroy removes the listeners and the action before the base teardown.
 */
using System;
using Drarelin;
using UnityEngine.UI;

/// <summary>
/// A labelled time of day shown as "HH : MM"; a click on it reports it to the SetOnClick action.
/// </summary>
public class UITimeLabeledDisplay : UIElementBase {
    public Text label;
    public Text timeText;
    public Button button;

    protected int hour;
    protected int minute;
    protected Action<UITimeLabeledDisplay> onClick;

    public override void Awake() {
        base.Awake();
        button.onClick.AddListener(OnButton);
    }

    public override void TranslateNow() {
        base.TranslateNow();
        label.text = label.text.Translate(TranslationFailDefault.KEY);
    }

    public UITimeLabeledDisplay SetTime(int hour, int minute) {
        this.hour = hour;
        this.minute = minute;
        // Hour 9 and minute 5 give "09 : 05". The values are not range-checked or wrapped, so 25
        // shows as "25".
        timeText.text = hour.ToString().PadLeft(2, '0') + " : " + minute.ToString().PadLeft(2, '0');
        return this;
    }

    public UITimeLabeledDisplay SetOnClick(Action<UITimeLabeledDisplay> action) {
        this.onClick = action;
        return this;
    }

    public int GetHour() {
        return hour;
    }

    public int GetMinute() {
        return minute;
    }

    void OnButton() {
        if (onClick != null) onClick(this);
    }

    public override void Destroy() {
        button.onClick.RemoveAllListeners();
        // The action is cleared as well, so no callback stays held by this element after Destroy.
        onClick = null;
        base.Destroy();
    }
}
