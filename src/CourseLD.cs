/*
 * Holds tuning for a clicking activity with butterflies that spawn at random. It picks a cat sound
 * by day progress, draws butterfly definitions by weight, eases spawn delays between easy and hard
 * bounds, and computes per-click and per-capture rewards. Initialize fills AverageMultiplier from
 * the papillons list, so it must run before that field is read. The reward methods scale
 * ActivityLD.getRIG() by globalGameSettings.rigFactor and by the GMfactor or GSfactor of the base
 * class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


public class  CourseLD : ActivityLD  {
  [Header("Nb clicks parfait /s")]
  public double clicksParfaits = 15; // 15 clic / s

  /// <summary>
  /// Entries are checked in list order, and each maxDayPercent is an upper bound on progress, so
  /// they must stay ascending for GetCatSound to find the right band.
  /// </summary>
  [NonSerialized]
  public List<CourseSoundTime> catSoundTime = new List<CourseSoundTime>()
  {
    new CourseSoundTime(){ soundName = SoundName.COURSE_JOURS1_3, maxDayPercent = 0.013 },
    new CourseSoundTime(){ soundName = SoundName.COURSE_JOURS4_6, maxDayPercent = 0.027 },
    new CourseSoundTime(){ soundName = SoundName.COURSE_JOURS7_30, maxDayPercent = 0.135 },
    new CourseSoundTime(){ soundName = SoundName.COURSE_JOURS30_222, maxDayPercent = 1 },
  };

  private bool papillonOrdered = false;
  public List<PapillonDef> papillons;
  [HideInInspector] public double AverageMultiplier;
  [Header ("Temps mouvement in/out papillon")]
  public float butterflyTweenTime = 4f;
  [Header ("Temps minimum d'apparition de papillon a dificulté minimal")]
  public float minSpawnTime  = 10f;
  [Header ("Temps maximum d'apparition de papillon a dificulté minimal")]
  public float maxSpawnTime = 20f;
  [Header ("Temps minimum d'apparition de papillon a dificulté maximal")]
  public float minSpawnTimeHard  = 10f;
  [Header ("Temps maximum d'apparition de papillon a dificulté maximal")]
  public float maxSpawnTimeHard = 20f;
  [Header ("Temps pour atteindre la dificulté maximal(sec)")]
  public float difficultyTimerMaxValue = 600f;

  public override void Initialize()
  {
      base.Initialize();
     catSoundTime.OrderBy(o=>o.maxDayPercent);
     papillons.OrderBy(o=>o.frequencyPercent);

     double totalFrequency = 0; double totalMult = 0;
     for (int i = 0; i < papillons.Count; i++) {
       var papillon = papillons[i];
       totalMult += papillon.multiplier*papillon.frequencyPercent;
       totalFrequency += papillon.frequencyPercent;
     }
     // Frequency-weighted mean of the multipliers: frequencies 70 and 30 with multipliers 2 and 10
     // give (140 + 300) / 100 = 4.4. An empty list gives 0/0, which is NaN for doubles.
     this.AverageMultiplier = totalMult/totalFrequency;
  }

  public SoundName GetCatSound(double progress = 0)
  {
      for(int i = 0; i < catSoundTime.Count; i++)
      {
          CourseSoundTime courseSoundTime = catSoundTime[i];
          // The first band whose bound is at or above progress wins: progress 0.02 skips 0.013 and
          // returns COURSE_JOURS4_6, while progress above 1 falls through to UNDEFINED.
          if(courseSoundTime.maxDayPercent >= progress)
          {
              return courseSoundTime.soundName;
          }
      }
      return SoundName.UNDEFINED;
  }

  public PapillonDef GetPapillonDefByType(BonusType type)
  {
    foreach (PapillonDef papillonDef in papillons)
    {
      if(papillonDef.type == type)
      {
        return papillonDef;
      }
    }
    // Returns the first definition of that type, or null when none matches.
    return null;
  }
  public PapillonDef GetRandomPapillonDef()
  {
      int currentNumber = 0;
      PapillonDef papillon = papillons[Mathf.FloorToInt(UnityEngine.Random.value * papillons.Count)];
      System.Random generator = new System.Random();
      // Weighted pick in one pass. Next(n) returns 0 to n-1, so each candidate replaces the
      // current pick with chance frequency / running total. With frequencies 50, 30 and 20, the
      // last wins 20/100 and the second wins 30/80 × 80/100 = 30%, so each matches its weight.
      foreach (PapillonDef candidatePapillon in papillons)
      {
          int randomPapillon = generator.Next(currentNumber + candidatePapillon.frequencyPercent);
          if (randomPapillon >= currentNumber)
          {
              papillon = candidatePapillon;
          }

          currentNumber += candidatePapillon.frequencyPercent;
      }
      return papillon;
  }

 public float getRandomSpawnTime(float dificulty)
 {
    // Mathf.Lerp clamps dificulty to 0..1, so 0 uses the easy bounds and 1 or more uses the hard
    // ones; the result is uniform between min and max.
    float min = Mathf.Lerp(this.minSpawnTime, this.minSpawnTimeHard, dificulty);
    float max = Mathf.Lerp(this.maxSpawnTime, this.maxSpawnTimeHard, dificulty);

    return (float)(random.NextDouble()) * (max-min) + min;
 }

 public double getPapillonCaptureReward(PapillonDef def, double globalMultiplyer)
 {
   // calcule du multiplicateur > basé sur la frequence des papillon
   float averageTime = 0;
   foreach (PapillonDef candidatePapillon in papillons)
   {
      // Averages each butterfly's mean CPS range, weighted by frequencyPercent read as a
      // percentage.
      averageTime += ( (float)candidatePapillon.frequencyPercent / 100f ) * ( candidatePapillon.minCPSToGet + candidatePapillon.maxCPSToGet ) / 2f ;
   }
   // Divided by the mean of the four spawn bounds, which is (10 + 10 + 20 + 20) / 4 = 15 seconds
   // with the defaults.
   averageTime /=  (minSpawnTime+ minSpawnTimeHard + maxSpawnTime+ maxSpawnTimeHard) / 4;


   return ActivityLD.getRIG() * this.globalGameSettings.rigFactor * def.multiplier * ( averageTime / 8.35 ) * GSfactor * globalMultiplyer; // 8.35 multiplicateur moyen dans l'état actuel des choses
 }

public override double getPPC()
{

      // Gain per click: with clicksParfaits at 15, one click pays a fifteenth of RIG × rigFactor,
      // then scaled by GMfactor.
      return ActivityLD.getRIG() * this.globalGameSettings.rigFactor / this.clicksParfaits * this.GMfactor;
}
}
