/*
 * Four members numbered 0 to 3; NONE, as value 0, is the default.
 */
using UnityEngine;

public enum DrarelinMessageType
{
    NONE,
    HELP_REQUEST,
    SUPPORT,
    GAME
}
