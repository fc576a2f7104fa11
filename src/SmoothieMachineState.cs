/*
 * Five members numbered 0 to 4; IDLE is the zero default.
 */
using UnityEngine;

public enum SmoothieMachineState {
    IDLE,
    PUMP,
    EXPLOSION,
    CATCH,
    RESET
}
