/*
 * Holds tuning for a fruit activity whose production window grows with active play time up to a
 * cap. Fall time, cycle length and the gain per cycle are all derived from that window.
 */
namespace Drarelin {
using UnityEngine;

public class SmoothieLD : ActivityLD {

	[Header("Temps disponible pour la production de fruit (base)")]
	public float productionBaseTime = 5f;
	[Header ("Facteur temps additionel production ( x -> base + x * sec de jeu actif)")]
	public float productionTimeFactor = 0.02f;
	public float multFallTime = 3f;
	[Header("a augmenter pour augmenter la dificultée de remplissage de la jauge")]
	public float maxJaugeValue = 150f;
	[Header("Gravité fruits")]
	public float gravity = 6;
	[Header("Durée affichage message intro")]
	public float fruitProductionMessageTime = 1.5f;
	[Header("Durée affichage score")]
	public float scoreMessageTime = 1.5f;
	[Header("max multiplier")]
	public float maxMultiplier = 6f;
	[Header("max multiplier at maximum difficulty")]
	public float maxMultiplierHard = 12f;
	[Header("Temps pour atteindre la dificulté maximal(sec)")]
	public float difficultyTimerMaxValue = 200f;

	[Header ("Length min")]
	public int seqMin = 2;
	[Header ("Length max")]
	public int seqMax = 4;

	public float GetProductionTime (float totalActiveTime) {
		// Active time is capped at difficultyTimerMaxValue, so with defaults the window is at most
		// 5 + 0.02 × 200 = 9 seconds.
		float timeActive = totalActiveTime < difficultyTimerMaxValue ? totalActiveTime : difficultyTimerMaxValue;
		return productionBaseTime + productionTimeFactor * timeActive;
	}

	public float GetFruitFallTime (float totalActiveTime) {
		// Three times the production window with defaults, so 27 seconds at the cap.
		return GetProductionTime (totalActiveTime) * multFallTime;
	}

	public double GetCycleTime (float totalActiveTime) {
		return GetProductionTime (totalActiveTime) + GetFruitFallTime (totalActiveTime);
	}

	public double GetGainParCycle (double nbFruits, double mult, float totalActiveTime) {
		Debug.Log (nbFruits * ActivityLD.getRIG () * this.globalGameSettings.rigFactor * mult / maxMultiplier + ", " + GetCycleTime (totalActiveTime));
		// Cycle over production always equals 1 + multFallTime, which is 4 with defaults. The gain
		// is then nbFruits × RIG × rigFactor × 4, scaled by mult / maxMultiplier, so mult 3 out of
		// 6 halves it.
		return nbFruits * ActivityLD.getRIG () * this.globalGameSettings.rigFactor / GetProductionTime (totalActiveTime) * GetCycleTime (totalActiveTime) * mult / maxMultiplier;

	}

	/// <summary>
	/// This activity has no per-click gain.
	/// </summary>
	public override double getPPC () {
		return 0;
	}
}

}
