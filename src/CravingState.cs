/*
 * Three members numbered 0 to 2, so IDLE is the default value.
 */
using UnityEngine;

public enum CravingState
{
    IDLE,
    CRAVING,
    QUESTIONNAIRE
}
