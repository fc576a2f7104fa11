/*
 * Five members numbered 0 to 4; UNDEFINED is the zero default.
 */
using UnityEngine;

public enum LocalNotificationEventType {
    UNDEFINED,
    ELAPSED_DAYS,
    ECONOMY,
    DAYS_INACTIVE,
    CIG_NOT_SMOKED
}
