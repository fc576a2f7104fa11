/*
 * Holds tuning for a fishing activity: catchable objects with a type, a draw weight and easy and
 * hard timings. It draws one object of a given type by weight and prices a fish at a given
 * difficulty. Initialize splits the objects into fish and useless lists, and bonus objects go in
 * neither.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Settings for one catchable object; GetFishCost blends each easy and hard pair by difficulty.
/// </summary>
[Serializable]
public class PecheWinnableObject  {
  public enum Type{
    USELESS,
    FISH,
    BONUS,
  }

    public Type type;
    public List<GameObject> prefabs;
    [Header("probability [0-100]")]
    public float proba;

    public float clickPerSecEasy;
    public float clickPerSecHard;
    public float TimerOutWaterEasy;
    public float TimerOutWaterHard;
    public float TimerDunkEasy;
    public float TimerDunkHard;
    public float losingClickEasy;
    public float losingClickHard;
    [Header("random fish scale beteew two value default (0.6,1.1)")]
    public Vector2 fishScale = new Vector2(0.6f,1.1f);
    [Header("scale multiplier for weight text")]
    public float weightExposant = 2;
    [Header("multiplicateur des gains manuels")]
    public double multiplier =1.0f;
}

public class PecheLD : ActivityLD  {
    [Header("Objets pechables")]
    public List<PecheWinnableObject> objects;
    [HideInInspector] public List<PecheWinnableObject> winnableObjects;
    [HideInInspector] public List<PecheWinnableObject> uselessObjects;
    [Header("Temps pour atteindre la dificulté maximal(sec)")]
    public float difficultyTimerMaxValue = 600f;
    [Header("Min idle time")]
    public float minIdleTime = 1f;
    [Header("Max idle time")]
    public float maxIdleTime = 10f;
    [Header("multiplicateur moyen des poisson")]
    public double midleFishMult = 10;
    [Header("nb click parfait par seconde")]
    public double perfectClick = 15;
 public double GetFishCost(PecheWinnableObject poisson, float difficulty)
 {
     // Mathf.Lerp clamps difficulty to 0..1 for each pair.
     float clickPerSec = Mathf.Lerp(poisson.clickPerSecEasy, poisson.clickPerSecHard, difficulty);
     float timeInWater = Mathf.Lerp(poisson.TimerDunkEasy, poisson.TimerDunkHard, difficulty);
     float timeOutWater = Mathf.Lerp(poisson.TimerOutWaterEasy, poisson.TimerOutWaterHard, difficulty);

     // With dunk time 2, out-of-water time 3 and the default idle range, (5.5 + 2 + 3 + 4 + 2) / 5
     // = 3.3.
     float avgTime = ((minIdleTime + maxIdleTime)/2 + timeInWater + timeOutWater + 4 + 2) / 5;

     // Dividing by perfectClick / clickPerSec multiplies by clickPerSec / perfectClick, so 5
     // clicks per second out of 15 pays a third, before the fish multiplier over midleFishMult is
     // applied.
     return ActivityLD.getRIG() * this.globalGameSettings.rigFactor * avgTime / (perfectClick /clickPerSec) * (poisson.multiplier/(midleFishMult));

 }

 public PecheWinnableObject GetWinnableObject(PecheWinnableObject.Type type)
 {
     var typedObjects = objects.Where(x => x.type == type).ToList();
     if (typedObjects.Count < 1) {
       return null;
     }

     // Both bounds are integers, so the int overload runs and rValue is a whole number from 0 to
     // 99.
     float rValue = UnityEngine.Random.Range(0,100);
     Debug.Log("VAL : "+rValue);

     float currentNumber = 0;
     for (int i = 0; i < typedObjects.Count; i++)
     {
         // Walks the cumulative slices: probas 30 and 50 take the values 0–29 and 30–79.
         if(rValue < typedObjects[i].proba + currentNumber)
         {
             return typedObjects[i];
         }

         currentNumber += typedObjects[i].proba;
     }

     // Values beyond the total weight, 80–99 in that example, fall back to a uniform pick among
     // the typed objects.
     return typedObjects[random.Next(0, typedObjects.Count)];
 }

 public override void Initialize()
 {
     base.Initialize();
     // The lists are rebuilt on each call, so repeated initialization does not duplicate entries.
     winnableObjects = new List<PecheWinnableObject> ();
     uselessObjects = new List<PecheWinnableObject> ();
     foreach (var o in objects) {
       switch (o.type) {
         case PecheWinnableObject.Type.USELESS:
           uselessObjects.Add(o);
           break;
         case PecheWinnableObject.Type.FISH:
           winnableObjects.Add(o);
           break;
       }
     }
 }

public override double getPPC()
{
    return 0;
}
}
