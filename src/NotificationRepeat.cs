/*
 * Four members with explicit values 0 to 3; None is the default.
 */
using UnityEngine;

public enum NotificationRepeat {
    None = 0,
    Minute = 1,
    Day = 2,
    Week = 3,
}
