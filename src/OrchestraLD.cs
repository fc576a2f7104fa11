/*
 * Holds tuning for a music activity: difficulty tiers sorted by unlock threshold, each with a bass
 * loop, a tempo and patterns, plus song configs, solos, note timing and scoring limits.
 * GetLevelDescriptionForDifficulty maps a difficulty factor to the highest unlocked tier. The gain
 * methods scale ActivityLD.getRIG() by rigFactor for solos and for notes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One difficulty tier; being serializable lets it be edited as a list entry in the inspector.
/// </summary>
[Serializable]
public class OrchestraLevelDescription
{
    [Header("Bass loop : ")]
    public AudioClip bassLoop;

    [Header("minimum value to unlock : ")]
    public float unlockDifficulty;

    [Header("base bpm of bass loop assuming 4/4 signature : ")]
    public float bpm = 60;

    [Header("patterns : ")]
    public List<MusicPattern> associatedPatterns;
}

public class OrchestraLD : ActivityLD
{
    [Header("Paliers de difficultés (bpm & music patterns)")]
    public List<OrchestraLevelDescription> levels;
    [Header("Settings for song creation")]
    public List<SongMelodicConfig> songConfigs;
    [Header("Long solos")]
    public List<MusicPattern> solos;
    [Header("Broken note (fail)")]
    public AudioClip brokenNote;
    public float soloDuration = 30f;
    public Color defaultBlobColor = new Color(1,1,1,1);

    [Header("specified waterDrop movement, move 1 speed every 0.02 sec, destroyed when hit top of blob")]
    public Vector2 waterDropSpeedHeight = new Vector2 (0.08f,2f);

    /// <summary>
    /// Shared generator for picking song configs.
    /// </summary>
    System.Random rand = new System.Random();

    [Header("minimum number of rythm patterns to select for a song")]
    public int minNumAbstractPatterns = 2;
    [Header("maximum number of rythm patterns to select for a song")]
    public int maxNumAbstractPatterns = 6;
    [Header("minimum baked patterns per song")]
    public int minPatternsPerSong = 12;
    [Header("maximum baked patterns per song")]
    public int maxPatternsPerSong = 24;

    [Header("Temps pour lancer la note (s ... independant du tempo)")]
    public double noteTime = 1.0;
    [Header("Tolérance note pour accuracy 100 - in percent")]
    public double noteFullAccuracyThresholdPercent = 40.0;
    [Header("minPointsAccuracySolo")]
    public double minPointsAccuracySolo = -25.0;
    [Header("maxPointsAccuracySolo")]
    public double maxPointsAccuracySolo = 75.0;
    [Header("maxPointsJauge")]
    public double maxPointsJauge = 3000.0;
    [Header("Intervale Feedback Solo")]
    public double intervalFeedbackSolo = 0.125;

    public override void Initialize()
    {
        // Tiers are sorted before the base setup runs.
        OrderLevels();
        base.Initialize();

    }

    void OrderLevels()
    {
        // OrderBy is stable, so tiers with equal thresholds keep their list order.
        levels = levels.OrderBy(x => x.unlockDifficulty).ToList<OrchestraLevelDescription>();

    }

    public SongMelodicConfig GetRandomSongConfig()
    {
        // The upper bound is exclusive, so every config has an equal chance; an empty list throws.
        return songConfigs [rand.Next(0, songConfigs.Count)];
    }

    public OrchestraLevelDescription GetLevelDescriptionForDifficulty(float difficultyFactor)
    {
        OrderLevels();
        // Starts from the lowest tier, so a factor below every threshold still gets the easiest
        // one; an empty list throws here.
        OrchestraLevelDescription unlockedLevel = levels[0];
        foreach (OrchestraLevelDescription level in levels)
        {
            // Because the tiers are sorted, the walk can stop at the first threshold above the
            // factor: thresholds 0, 0.3 and 0.7 with factor 0.5 return the 0.3 tier.
            if(difficultyFactor < level.unlockDifficulty)
                break;

            unlockedLevel = level;
            // The log reads the first pattern, so every tier reached needs at least one associated
            // pattern.
            Debug.Log("ORCHESTRA DIFF" + unlockedLevel.associatedPatterns[0]);
        }

        return unlockedLevel;
    }

 public override double getPPC()
 {
    return 0;
 }

 public double getSoloGain()
 {
   // Dividing by 1 / intervalFeedbackSolo is the same as multiplying by it, so 0.125 gives an
   // eighth of RIG × rigFactor per feedback.
   return ActivityLD.getRIG() * this.globalGameSettings.rigFactor / (1/this.intervalFeedbackSolo) ;
 }

 public double getNoteGain(double percentageReussiteNote, double currentSongBPM)
 {
   // Success is squared and the tempo is turned into beats per second: success 0.5 at 120 bpm
   // gives 0.25 × 2 = 0.5 of RIG × rigFactor.
   return  ActivityLD.getRIG() * this.globalGameSettings.rigFactor * (percentageReussiteNote*percentageReussiteNote) * (currentSongBPM/60) ;
 }

}
