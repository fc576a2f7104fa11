using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One named sound of an AudioLibrary: its channel and the clips it picks from.
/// </summary>
[Serializable]
public class Sound
{
    public SoundName name;
    public SoundType type = SoundType.SFX;
    public List<AudioClip> clips = new List<AudioClip>();

    /// <summary>
    /// A random clip among clips, or null when there is none.
    /// </summary>
    public AudioClip GetClip()
    {
        if (clips == null || clips.Count == 0)
            return null;
        return clips[UnityEngine.Random.Range(0, clips.Count)];
    }
}
