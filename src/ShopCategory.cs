/*
 * Five members numbered 0 to 4; Uncategorized is the zero default.
 */
using UnityEngine;

public enum ShopCategory {
	Uncategorized,
	Petites_Plantes,
	Grande_Plantes,
	Objets,
	OUTFIT
}
