/*
 * Eight members numbered 0 to 7; the trailing comma adds no member.
 */
using UnityEngine;

public enum ConditionArgumentType {
    DayOfWeek,
    DateOffset,
    FixedDate,
    DateInterval,
    Action,
    Data,
    HourInterval,
    FixedDateInterval,
}
