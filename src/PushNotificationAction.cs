/*
 * INVALID is explicitly -1, so UNKNOWN becomes 0 and the rest count up to 4.
 */
using UnityEngine;

public enum PushNotificationAction {
    INVALID = -1,
    UNKNOWN,
    ADD_FRIEND_CONFIRMATION,
    CONFIRM_FRIEND_CONFIRMATION,
    HELP_CALL_FROM_FRIEND,
    FRIEND_MESSAGE
}
