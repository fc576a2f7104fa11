/*
 * Shows a date as day, month and year texts that six buttons step by one unit each. Awake wires
 * the buttons, and Start sets the title and draws the first values. Every change, from a button,
 * from SetDate or from setMinimumDate, goes through SetDate, so the clamp and the texts never fall
 * out of step.
 */
using System;
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Day, month and year, each with up and down buttons, never later than the "minimum" date. OK
/// reports (dateElement, date) to onValidate, cancel reports false to onCancel.
/// </summary>
public class DatePickerPopup : MonoBehaviour {
    public Text title;
    public Text dayText, monthText, yearText;
    public Button dayUp, dayDown, monthUp, monthDown, yearUp, yearDown;
    public Button okButton, cancelButton;

    public string label;
    public UIElementDate dateElement;
    public Action<UIElementDate, DateTime> onValidate;
    public Action<bool> onCancel;

    /// <summary>
    /// Starts on today at midnight. SetDate keeps the time part cut off from then on.
    /// </summary>
    protected DateTime date = DateTime.Now.Date;
    protected bool hasMinimumDate;
    protected DateTime minimumDate;

    public DateTime Date { get { return date; } }

    void Awake() {
        dayUp.onClick.AddListener(() => Move(d => d.AddDays(1)));
        dayDown.onClick.AddListener(() => Move(d => d.AddDays(-1)));
        monthUp.onClick.AddListener(() => Move(d => d.AddMonths(1)));
        monthDown.onClick.AddListener(() => Move(d => d.AddMonths(-1)));
        yearUp.onClick.AddListener(() => Move(d => d.AddYears(1)));
        yearDown.onClick.AddListener(() => Move(d => d.AddYears(-1)));
        okButton.onClick.AddListener(OnOk);
        cancelButton.onClick.AddListener(OnCancel);
    }

    void Start() {
        if (title != null && !string.IsNullOrEmpty(label)) {
            title.text = label.Translate(TranslationFailDefault.KEY);
        }
        Display();
    }

    /// <summary>
    /// Runs SetDate again on the current date, so a date already past the new bound is pulled back
    /// and redrawn at once.
    /// </summary>
    public void setMinimumDate(DateTime d) {
        minimumDate = d.Date;
        hasMinimumDate = true;
        SetDate(date);
    }

    public void SetDate(DateTime d) {
        // Cutting the time keeps comparisons with minimumDate to whole days. Example: with minimum
        // 10/03/2020, day up from 10/03 gives 11/03, which is set back to 10/03, so the up buttons
        // stop at the bound.
        date = d.Date;
        // as the date field reads it (UIElementDate.SetDate), the "minimum" is the latest date kept
        if (hasMinimumDate && date > minimumDate) date = minimumDate;
        Display();
    }

    void Move(Func<DateTime, DateTime> step) {
        try {
            // AddMonths and AddYears cap the day at the target month's length. For example, 31/01
            // plus one month gives the last day of February, and going back does not restore the
            // 31st.
            SetDate(step(date));
        } catch (ArgumentOutOfRangeException) {
            // beyond DateTime's range: stay
        }
    }

    void Display() {
        // Day and month are padded to two digits, so 3 shows as "03". The year is not padded.
        if (dayText != null) dayText.text = date.Day.ToString().PadLeft(2, '0');
        if (monthText != null) monthText.text = date.Month.ToString().PadLeft(2, '0');
        if (yearText != null) yearText.text = date.Year.ToString();
    }

    void OnOk() {
        // Passes the already clamped date. Nothing here closes or destroys the popup.
        if (onValidate != null) onValidate(dateElement, date);
    }

    void OnCancel() {
        if (onCancel != null) onCancel(false);
    }

    void OnDestroy() {
        // Undoes the listeners added in Awake. Unassigned buttons are skipped.
        foreach (Button b in new Button[] { dayUp, dayDown, monthUp, monthDown, yearUp, yearDown, okButton, cancelButton }) {
            if (b != null) b.onClick.RemoveAllListeners();
        }
    }
}
