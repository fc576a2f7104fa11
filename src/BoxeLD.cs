/*
 * Rhythm-note level settings: a probability per note kind, speeds, berserk and hold-gauge timings,
 * a difficulty ramp and note rates. getPPC derives the value of one note from the global RIG.
 */
using UnityEngine;


using Hedgehog;
using Hedgehog.Core;

///<summary>
/// Ceci est le Scriptable objet servant de base à nos configurations de niveaux. 
/// Il hérite donc de notre classe parent
///</summary>
public class BoxeLD : ActivityLD {

	[Header(" simple notes probaility [0-100] ")]
	public int probaS;
	[Header(" longues notes probaility [0-100] ")]
	public int probaL;
	[Header(" multiples notes probaility [0-100] ")]
	public int probaM;
	[Header(" double notes probaility [0-100] ")]
	public int probaD;
	[Header("max multiplier")]
	public float maxMultiplier = 6;
	[Header("max multiplier with max dificulty")]
	public float maxMultiplierHard = 12;
	[Header(" vitesse de défilement des notes")]
	public float notesSpeed = 10;
	[Header(" tolerance pour frapper une note note")]
	public float tolerance = 50;
	[Header("Nb clicks parfait /s")]
	public double clicksParfaits = 10;
	[Header("nombre moyen de note par seconde")]
	public double averageNotePerSec = 2;
	[Header("Nb de clicks avant le mode berserk ")]
	public float berserkClicks = 100;
	[Header("duree du mode berserk ")]
	public float berserkTimer = 10;
	[Header("temps entre augmentation de jauge sur click maintenu ")]
	public float clickHoldTimer = 0.1f;
	[Header(" gain de jauge par temps de maintient ")]
	public float clickHoldMultiplier = 0.5f;
	[Header("Temps pour atteindre la dificulté maximal(sec)")]
	public float difficultyTimerMaxValue = 200f;
	[Header("nombre de notes a apparaitre par seconde au combo minimum")]
	public float maxNotePerSec = 3;
	public float minNotePerSec = 1;
	[Header("nombre de notes a apparaitre par seconde au combo maximum")]
	public float maxNotePerSecMaxCombo = 6;
	public float minNotePerSecMaxCombo = 2;
	[Header(" taille des notes longues et multiples (min 394)")]
	public float minNoteHeight = 568;
	public float maxNoteHeight = 568;

	/// <summary>
	/// Divides the scaled RIG by notes per second times the mean of the two multiplier caps. RIG
	/// 1000, rigFactor 2, 2 notes/s and caps 6 and 12 give 2000 / (2 × 9) ≈ 111.1. No GMfactor is
	/// applied here.
	/// </summary>
	public override double getPPC ()
	{

		return (ActivityLD.getRIG () * globalGameSettings.rigFactor)/(averageNotePerSec*((maxMultiplier + maxMultiplierHard)/2));
	}

	/// <summary>
	/// Adds nothing beyond the base setup of settings and services.
	/// </summary>
	public override void Initialize() {
		base.Initialize();
	}
}
