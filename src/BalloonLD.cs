using System;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;

using System.Collections.Generic;

using Hedgehog;
using Hedgehog.Core;
using Hedgehog.Pattern;

///<summary>
/// Ceci est le Scriptable objet servant de base à nos configurations de niveaux. 
/// Il hérite donc de notre classe parent
///</summary>
public class BalloonLD : ActivityLD {

	[Header("Game world settings")]
	public GameObject[] clouds;

	[Header("Groupes de patterns par niveaux")]
	[FormerlySerializedAs("multipliers")]
	public List<LevelCoinPatterns> levelPatterns;

	public GameObject coin;

	public GameObject[] letters;

	// le pattern complet est celui utilisé lors d'une phase de multiplication (min 4 pièces consécutives)
	public CoinPatternData fullPattern;

	[Header("Nb pièces collectés par secondes max")]
	public double nbCoinCollectedSeconds = 1.5;

	[Header("Multiplicateur Combo moyen")]
	public double averageComboMultiplier = 5;

	public int maxMultiplier = 6;

	public int maxMultiplierHard = 12;

	[Header("Temps pour atteindre la dificulté maximal(sec)")]
	public float difficultyTimerMaxValue = 200f;

	//taille de la grille de génération
	public float CoinPatternCellW = 1f;
	public float CoinPatternCellH = 1f;

	//paramètre de vitesse, plus élevé = plus vite
	public float baseSpeed = 12.0f;

	public float pushVelocity = 4.0f;

	//paramètre physique de chute
	public float gravity = 1.2f;

	/// <summary>
	/// The average multiplier keeps its half: (6 + 13) / 2 gives 9.5. With RIG 1000, rigFactor 2,
	/// 1.5 coins/s, multipliers 6 and 12, and GMfactor 0.75, the result is 2000 / 13.5 * 0.75 ≈ 111.1.
	/// </summary>
	public override double getPPC ()
	{
		// valeur global de rig / (nbCoinCollected * maxMult)
		return (ActivityLD.getRIG () * globalGameSettings.rigFactor)/(nbCoinCollectedSeconds * ((maxMultiplier + maxMultiplierHard)/2.0))*GMfactor;
	}
	
	/// <summary>
	/// Returns the group with the highest startingLevel not above the level, or the first group if
	/// none qualifies. Relies on the sort done in Initialize and needs at least one group.
	/// </summary>
	public LevelCoinPatterns GetPatternsForLevel(int forLevel = -1) {
		if(forLevel < 0) forLevel = currentLevel;

		LevelCoinPatterns p = levelPatterns[0];

		for(int i = 0; i < levelPatterns.Count; i ++) {
			LevelCoinPatterns m = levelPatterns[i];
			if(m.startingLevel <= forLevel) {
				p = m;
			}
		}

		return p;
	}

	public override void Initialize() {
		base.Initialize();

		fullPattern.countsInMultiplierTracking = false;

		levelPatterns = levelPatterns.OrderBy(o=>o.startingLevel).ToList();
	}
}

[System.Serializable]
public class LevelCoinPatterns {
	public int startingLevel;
	public CoinPatternData[] patterns;
}
