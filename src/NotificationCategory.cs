/*
 * Six members with explicit values 0 through 5, fixed independent of order.
 */
using UnityEngine;

public enum NotificationCategory {
    Default = 0,
    Craving = 1,
    Craquage = 2,
    Risque = 3,
    ActivityUnlock = 4,
    InfoEvents = 5
}
