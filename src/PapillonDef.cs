/*
 * One bonus entry; getNormalizedFrequency clamps frequencyPercent / 100 into 0–1, so 150 gives 1.
 */
using UnityEngine;

using Drarelin;

[System.Serializable]
public class PapillonDef {
	public BonusType type;

	public int frequencyPercent;
	public Color papillonColor;

	public double multiplier = 1.0;
	public int minCPSToGet = 15;
	public int maxCPSToGet = 15;

	public float getNormalizedFrequency() {
		return Mathf.Clamp01(frequencyPercent / 100f);
	}
}
