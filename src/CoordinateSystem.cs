/*
 * Six members with implicit values 0 through 5; declares no behavior.
 */
using UnityEngine;

public enum CoordinateSystem {
    IgnoreAnchorsAndPivot,
    IgnoreAnchorsAndPivotNormalized,
    IgnoreAnchors,
    AsChildOfCanvas,
    AsChildOfCanvasNormalized,
    ScreenSpacePixels
}
