/*
 * Fills seven day slots with the dates of the week that contains a given day, starting Monday, and
 * enables the mark of only that day's slot. Start shows the week of the current local date.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The current week, Monday to Sunday: each day's number, today marked.
/// </summary>
public class UIElementWeekView : UIElementBase {
    public Text[] days = new Text[7];
    public Image[] todayMarks = new Image[7];

    public override void Start() {
        base.Start();
        ShowWeek(DateTime.Now);
    }

    public void ShowWeek(DateTime day) {
        // DayOfWeek counts Sunday as 0, so adding 6 and taking modulo 7 makes Monday 0 and Sunday
        // 6: Wednesday, 3, gives 2.
        int fromMonday = ((int)day.DayOfWeek + 6) % 7;
        // Date drops the time of day, so the Monday computed here is at midnight.
        DateTime monday = day.Date.AddDays(-fromMonday);
        for (int i = 0; i < 7; i++) {
            // Null slots are skipped. Day numbers roll over across a month end, for example 29,
            // 30, 1.
            if (days[i] != null) days[i].text = monday.AddDays(i).Day.ToString(CultureInfo.InvariantCulture);
            if (todayMarks[i] != null) todayMarks[i].enabled = (i == fromMonday);
        }
    }
}
