/*
 * Groups sounds into a library that joins a static list on Awake and registers with the audio
 * manager on Start. It leaves both on destroy. Lookups scan the sounds in order.
 */
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(-50)]
public class AudioLibrary : MonoBehaviour
{
    public string name;

    public List<Sound> sounds;

    public static List<AudioLibrary> list = new List<AudioLibrary>();

    // Use this for initialization
    private void Awake()
    {
        list.Add(this);
    }

    private void Start()
    {
        AudioManager.Instance.AddLibrary(this);
    }

    private void OnDestroy()
    {
        list.Remove(this);

        if(AudioManager.instanceExists)
            AudioManager.Instance.RemoveLibrary(this);
    }

    public Sound GetSoundByName(SoundName soundName)
    {
        foreach(Sound s in sounds)
        {
            if (s.name == soundName)
                return s;
        }

        // The first sound whose name matches wins. Null comes back when none matches or the list
        // is empty.
        return null;
    }
}
