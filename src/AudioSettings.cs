/*
 * Serializable holder of five volume levels, each starting at 1.0.
 */
using UnityEngine;

[System.Serializable]
public class AudioSettings
{
    public float masterVolume = 1.0f;
    public float bgmVolume = 1.0f;
    public float sfxVolume = 1.0f;
    public float uiVolume = 1.0f;
    public float voiceVolume = 1.0f;

    public AudioSettings() { }
}
