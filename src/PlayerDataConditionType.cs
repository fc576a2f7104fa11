/*
 * Six members numbered 0 to 5; None is the zero default.
 */
using UnityEngine;

public enum PlayerDataConditionType
{
    None,
    Profile,
    Age,
    Economy,
    NumCigNotSmoked,
    Birthdate,
}
