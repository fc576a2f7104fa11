/*
 * Eight members numbered 0 to 7; UNKNOWN is the zero default.
 */
using UnityEngine;

public enum ShareType
{
    UNKNOWN,
    ADVICE,
    GAME_SUCCESS,
    HEALTH_SUCCESS,
    RDV,
    FRIEND_CODE,
    START,
    END
}
