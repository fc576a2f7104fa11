/*
 * Holds timing for ally and enemy spawns. Each spawn delay eases from a constant toward an
 * absolute minimum as activity time reaches difficultyTimerMaxValue, plus a random-add term that
 * has its own floor. Stay time shrinks with the current level, and both rewards use the spawn
 * delay at full difficulty.
 */
using UnityEngine;
using System;


public class TaupeLD : ActivityLD {
	[Header("[ALLY] Min spawn time constant (A) in  A-B*level")]
	public double minSpawnConstant = 3;
	[Header("[ALLY] Min spawn time factor (B) in  A-B*level")]
	public double minSpawnFactor = 0.015;
	[Header("[ALLY] Absolute minimum spawn time")]
	public double absMin = 1;
	[Header("[ALLY] Absolute minimum random spawn time")]
	public double randAbsMin = 0.5;
	[Header("[ENEMY] Min spawn time constant (A) in  A-B*level")]
	public double minSpawnConstantE = 1.7;
	[Header("[ENEMY] Min spawn time factor (B) in  A-B*level")]
	public double minSpawnFactorE = 0.02;
	[Header("[ENEMY] Absolute minimum spawn time")]
	public double absMinE = 0.2;
	[Header("[ENEMY] Absolute minimum random spawn time")]
	public double randAbsMinE = 0.3;
	[Header("Min stay time constant (A) in  A-B*level")]
	public double minStayConstant = 2;
	[Header("Min stay time factor (B) in  A-B*level")]
	public double minStayFactor = 0.02;
	[Header("Min absolute stay time")]
	public double absMinStay = 0.5;
	[Header("Chance of being allied  (%)")]
	public double alliedChancePercent = 15;
	[Header("How many successful actions get one combo ?")]
	public double successNumForOneCombo = 6;
	[Header("Combo max")]
	public double comboMax = 6;
	[Header("Play time to achive max difficulty")]
	public float difficultyTimerMaxValue = 75;

	double getMinTimeAlly (float onActivityTime) {
		// The ratio is activity time over difficultyTimerMaxValue, so at full time the delay
		// reaches absMin.
		return Mathd.Lerp (minSpawnConstant, absMin, onActivityTime / difficultyTimerMaxValue);
	}

	double getRandAddAlly (float onActivityTime) {
		// Half the minimum delay, but never below randAbsMin.
		return Math.Max (getMinTimeAlly (onActivityTime) * 0.5, randAbsMin);
	}

	public double GetSpawnTimeAlly (float onActivityTime) {
		// At full difficulty with defaults: 1 + max(0.5, 0.5) = 1.5 seconds.
		return getMinTimeAlly (onActivityTime) + getRandAddAlly (onActivityTime);
	}

	double getMinTimeEnemy (float onActivityTime) {
		return Mathd.Lerp (minSpawnConstantE, absMinE, onActivityTime / difficultyTimerMaxValue);
	}

	double getRandAddEnemy (float onActivityTime) {
		return Math.Max (getMinTimeEnemy (onActivityTime) * 0.5, randAbsMinE);
	}

	public double GetSpawnTimeEnemy (float onActivityTime) {
		// At full difficulty with defaults: 0.2 + max(0.1, 0.3) = 0.5 seconds.
		return getMinTimeEnemy (onActivityTime) + getRandAddEnemy (onActivityTime);
	}

	public double GetStayTime () {
		// Drops by 0.02 per level from 2 and reaches the 0.5 floor at level 75.
		return Math.Max (minStayConstant - minStayFactor * this.currentLevel, absMinStay);
	}

	public double getAllySaveReward () {
		// Unlike the enemy reward, neither rigFactor nor the factors apply, so with defaults this
		// is RIG × 1.5.
		return ActivityLD.getRIG () * GetSpawnTimeAlly (this.difficultyTimerMaxValue);
	}

	public double getEnemyDestructionReward () {
		// With defaults: RIG × rigFactor × 0.5 × (GSfactor + GMfactor).
		return ActivityLD.getRIG () * this.globalGameSettings.rigFactor * GetSpawnTimeEnemy (this.difficultyTimerMaxValue) * (this.GSfactor + this.GMfactor);
	}

	public override double getPPC () {
		return getEnemyDestructionReward ();
	}
}
