/*
 * Two members, Default as 0 and AsChildOfCanvas as 1.
 */
using UnityEngine;


public enum PivotCoordinateSystem
{
    Default,
    AsChildOfCanvas
}
