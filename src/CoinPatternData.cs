/*
 * Pattern asset: an array of cells laid on a grid that is 16 by 8 by default, plus a hidden
 * multiplier-tracking flag.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "CoinPattern", menuName = "Montgolfiere/Create Pattern")]
public class CoinPatternData : ScriptableObject {
	public CoinGridCell[] cells;

	public int gridWidth = 16;
	public int gridHeight = 8;

	[HideInInspector]
	public bool countsInMultiplierTracking = true;
}
