/*
 * Awake registers a listener on each button once. All four arrow buttons go through SetTime, which
 * wraps the values into range and redraws both texts. Callers set the starting time with SetTime
 * and the callbacks with SetOnOk and SetOnCancel. OnDestroy removes every button listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hour and minute with up and down buttons (hours wrap at 24, minutes move by minuteStep and wrap
/// at 60). OK reports (hour, minute), cancel reports false.
/// </summary>
public class TimePickerPopup : MonoBehaviour {
    public Text hourText, minuteText;
    public Button hourUp, hourDown, minuteUp, minuteDown;
    public Button okButton, cancelButton;
    /// <summary>
    /// Minutes wrap without carrying into the hour: with a step of 5, 55 + 5 gives 0 and the hour
    /// stays the same.
    /// </summary>
    public int minuteStep = 5;

    protected int hour;
    protected int minute;
    protected Action<int, int> onOk;
    protected Action<bool> onCancel;

    public int Hour { get { return hour; } }
    public int Minute { get { return minute; } }

    void Awake() {
        hourUp.onClick.AddListener(() => SetTime(hour + 1, minute));
        hourDown.onClick.AddListener(() => SetTime(hour - 1, minute));
        minuteUp.onClick.AddListener(() => SetTime(hour, minute + minuteStep));
        minuteDown.onClick.AddListener(() => SetTime(hour, minute - minuteStep));
        // OK reads hour and minute at the moment of the click, so it reports whatever SetTime last
        // stored.
        okButton.onClick.AddListener(() => { if (onOk != null) onOk(hour, minute); });
        cancelButton.onClick.AddListener(() => { if (onCancel != null) onCancel(false); });
    }

    public void SetTime(int h, int m) {
        // The double modulo keeps negative input in range: -1 gives -1 % 24 = -1, then (-1 + 24) %
        // 24 = 23; a minute of -5 gives 55.
        hour = ((h % 24) + 24) % 24;
        minute = ((m % 60) + 60) % 60;
        // Values are padded to two digits, so 7 shows as "07".
        hourText.text = hour.ToString().PadLeft(2, '0');
        minuteText.text = minute.ToString().PadLeft(2, '0');
    }

    public void SetOnOk(Action<int, int> action) {
        onOk = action;
    }

    public void SetOnCancel(Action<bool> action) {
        onCancel = action;
    }

    void OnDestroy() {
        foreach (Button b in new Button[] { hourUp, hourDown, minuteUp, minuteDown, okButton, cancelButton }) {
            // Null entries are skipped so that unassigned or already destroyed buttons are passed
            // over.
            if (b != null) b.onClick.RemoveAllListeners();
        }
    }
}
