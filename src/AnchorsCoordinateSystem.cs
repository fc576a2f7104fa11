/*
 * Seven-member enumeration with implicit values 0 through 6 and no behavior.
 */
using UnityEngine;

public enum AnchorsCoordinateSystem {
	Default,
	AsChildOfCanvas,
	ScreenSpacePixels,
	AsRect,
	OutsideContainer,
	OutsideCanvas,
	InsideCanvas
}
