/*
 * Holds tuning for a balance activity: cat gravity and touch force, allowed angles and positions,
 * cone move waits, and a divin mode with its own speed, gravity and tolerance. It also holds combo
 * limits and easy and hard pairs for the waits, the divin charge time and the max multiplier. Its
 * only logic is getPPC, which divides the per-click base by the mean of the two max multipliers.
 */
using UnityEngine;


public class YogaLD : ActivityLD
{
    [Header("divin min pos")]
    public float minPos = 0;
    [Header("Base 'time scale'")]
    public float baseTimeScale = 1f;
    [Header("Matrix 'time scale'")]
    public float matrixTimeScale = 0.25f;
    [Header("Aum Time To Matrix")]
    public float aumTime = 2.0f;
    [Header("Combo stay time")]
    public float comboStayTime = 2.0f;
    [Header("Max Combo")]
    public double maxCombo = 12.0f;
    [Header("Cat 'gravity'")]
    public float catGrav = 0.005f;
    [Header("Touch 'force'")]
    public float touchVelIncrement = 0.005f;
    [Header("Min Angle")]
    public float minAngle = -35f;
    [Header("Max Angle")]
    public float maxAngle = 35f;
    [Header("Divin max pos")]
    public float maxPos = 35f;
    [Header("Tolerance Angle")]
    public float toleranceAngle = 45f;
    [Header("Min seconds before cone move")]
    public float minWait = 2f;
    [Header("Max seconds before cone move")]
    public float maxWait = 5f;
    [Header("Min seconds before cone move at max dificulty")]
    public float minWaitHard = 0.8f;
    [Header("Max seconds before cone move at max dificulty")]
    public float maxWaitHard = 2f;
    [Header("time to achive divin mode")]
    public float toAchiveDivin = 50;
    [Header("time to achive divin mode at max dificulty")]
    public float toAchiveDivinHard = 100f;
    [Header("durtion divin timmer")]
    public float divinTimer = 10;
    [Header("cat max angular speed")]
    public float maxAngSpeed = 0.1f;
    [Header("cat divin speed")]
    public float divinSpeed = 0.01f;
    [Header("cat divin gravity")]
    public float divinGrav = 0.005f;
    [Header("cat divin Tolerance size")]
    public float divinTol = 20;
    [Header("cat divin shine speed")]
    public float shineSpeed = 2f;
    [Header("time to fall to original position")]
    public float timeToFall = 2f;

    [Header("time achive max dificulty")]
    public float difficultyTimerMaxValue = 200f;
 /// <summary>
 /// getPPC reads these as the easy and hard multiplier caps, and their mean sets its divisor.
 /// </summary>
 public int maxMultiplier = 6;
 public int maxMultiplierHard = 12;

 /// <summary>
 /// With defaults a click pays RIG × rigFactor / 9, so a gain scaled by the mean multiplier of 9
 /// comes back to RIG × rigFactor.
 /// </summary>
 public override double getPPC()
 {
   // The average multiplier keeps its half: (6+12)/2 = 9, (6+13)/2 = 9.5.
   return ActivityLD.getRIG() * this.globalGameSettings.rigFactor / ((maxMultiplier+maxMultiplierHard)/2.0);
 }

}
