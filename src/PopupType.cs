/*
 * Seven members numbered 0 to 6; None is the zero default.
 */
using UnityEngine;

public enum PopupType {
	None,
	Custom,
	Conseil,
	HealthSuccess,
	GameSuccess,
	MesureImpact,
	WelcomeB2B
}
