/*
 * Three members numbered 0 to 2; UNKNOWN is the zero default.
 */
using UnityEngine;

public enum NotificationSource {
    UNKNOWN,
    RECEIVED,
    CLICKED
}
