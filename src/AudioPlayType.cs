/*
 * Four-member enumeration, implicitly numbered 0 to 3, with no logic of its own.
 */
using UnityEngine;

public enum AudioPlayType {
    ON_SCENE_START,
    ON_SCENE_END,
    MANUAL,
    ON_DISABLE
}
