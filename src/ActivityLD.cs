/*
 * Base level-design asset for an activity. Initialize pulls the matching GameActivitySettings from
 * the GameController's settings. It also adds every BaseActivityService to a static list that all
 * instances share. Level prices grow geometrically from those settings, and PPS scales linearly
 * with currentLevel. getRIG sums the RI of every unlocked activity manager, and subclasses must
 * override getPPC.
 */
using System;
using UnityEngine;
using System.Linq;

using System.Collections.Generic;

using Drarelin;
using Hedgehog;
using Hedgehog.Core;
using Hedgehog.AI;
using Hedgehog.Localisation;

///<summary>
/// Ceci est le Scriptable objet servant de base à nos configurations de niveaux
/// Il est sélialisable, c'est à dire que nous pouvont faire apparaitre ces éléments de configuration dans le panel Inspector d'un GameObject
///</summary>
public class ActivityLD : ScriptableObject {
	public static string relPath = "Assets/Resources/activity/LD";

	[Header("Nom de l'activité (reference avec GameSettings)")]
	public ActivityName activityName;
	[HideInInspector]
	public GameSettings globalGameSettings;
	[HideInInspector]
	public GameActivitySettings activitySettings;

	/// <summary>
	/// NonSerialized keeps this runtime state out of the asset itself.
	/// </summary>
	[System.NonSerialized]
	[SaveableProperty(null, false, SaveablePropertyDestination.ALL)]
	public bool hasStartedOnce = false;

	protected System.Random random;

	[Header("Message quand l'activité se débloque (sera traduit)")]
	public string activityUnlockMessage = "pop.activity.unlock.message";
	[Header("Clef i2Loc du nom de l'activité")]
	public string activityNamei2LocKey = "name.act1";

	[Header("Facteur Gain Manuel")]
	public double GMfactor = 0.75; 
	[Header("Facteur Gain Secondaire")]
	public double GSfactor = 0.25;

	[NonSerialized]
	[SaveableProperty(null, 1, SaveablePropertyDestination.ALL)]
	public int currentLevel = 1;
	[NonSerialized]
	[SaveableProperty(null, false, SaveablePropertyDestination.ALL)]
	public bool locked = true;

	/// <summary>
	/// Shared by every ActivityLD instance; Initialize adds services without duplicates and Clear
	/// empties the list.
	/// </summary>
	protected static List<BaseActivityService> allActivityServices = new List<BaseActivityService>();

	public int getLevel() {
		return currentLevel;
	}
	public void setLevel(int value) {
		currentLevel = value;
	}


	public virtual double getPPC() {
        throw new System.Exception("getPPC not overriden");
	}

	/// <summary>
	/// Relies on activitySettings, which Initialize fills in; level 4 with ppsPerLevel 0.5 gives 2.
	/// </summary>
	public virtual double getActivityPPS() {
		
		return activitySettings.ppsPerLevel * this.getLevel();
	}

	/// <summary>
	/// Geometric growth from the first level: firstLevelPrice 10 and curveCoeff 1.5 give 10, 15 and
	/// 22.5 for levels 1 to 3.
	/// </summary>
	public virtual double getLevelPrice(int level) {
		return activitySettings.firstLevelPrice * Math.Pow(activitySettings.curveCoeff, level - 1);
	}

	/// <summary>
	/// Sums the prices of the numberOfLevel levels after the current one: at level 2, with the
	/// prices above, buying 2 levels costs 22.5 + 33.75 = 56.25. A count of zero or less returns 0.
	/// </summary>
	public virtual double getNextLevelPrice(int numberOfLevel) {
		double count = 0;

		for(int i = 1; i <= numberOfLevel; i ++) {
			count += this.getLevelPrice(this.getLevel() + i);
		}

		return count;
	}

	public static void Clear() {
		allActivityServices.Clear();
	}

	public static double getRIG() {
		double rig = 0;
		foreach(var am in ActivityManager.activityManagerList.Values) {

			var bse = am.activityService;
			if(!bse.activityManager.isLocked) rig += bse.GetActivityRI();
		}
		

		return rig;
	}


	public virtual void Initialize() {
		random = new System.Random();
		var gc = GameController.instance;
		globalGameSettings = gc.gameSettings;
		activitySettings = gc.gameSettings.GetActivitySettingByName(activityName);


		foreach(var s in gc.services.services) {
			var n = s as BaseActivityService;
			if(n != null) {
				if(allActivityServices.Contains(n) == false) allActivityServices.Add(n);
			}
		}
	}
}
