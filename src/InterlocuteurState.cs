/*
 * Three members numbered 0 to 2; UNCHANGED, value 0, is the default.
 */
using UnityEngine;

public enum InterlocuteurState
{
    UNCHANGED,
    ACTIVATED,
    DEACTIVATED
}
