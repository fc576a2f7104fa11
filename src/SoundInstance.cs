using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A sound being played by AudioManager on one pooled source.
/// </summary>
public class SoundInstance
{
    public Sound sound;
    public AudioSource source;
    public SoundPlayType playType;
    /// <summary>
    /// Volume kept while an OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED sound silences this one.
    /// </summary>
    public float volume = 1f;
    public IEnumerator waitCoroutine;
    public Action OnDone;
    public bool done;
    public bool paused;
}
