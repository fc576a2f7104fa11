using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The scene's sound libraries: one AudioLibrary per sound folder of
/// AudioManager.soundNameDictionary, each sound with its clip (sounds/FILE, a blank placeholder
/// with a length) on its channel: music (.mp3) on BGM, the main UI on UI, the scenario's voices on
/// VOICE, the rest on SFX. The music of the day (MORNING_TRACK_A to E) joins the General library.
/// </summary>
[ResourceBuilder("audio/SoundLibraries")]
public static class SoundLibrariesBuilder {
    public static GameObject Build() {
        GameObject root = new GameObject("SoundLibraries");
        var libraries = new Dictionary<string, AudioLibrary>();
        foreach (var entry in AudioManager.soundNameDictionary) {
            if (entry.Value == null) continue;
            string folder = Path.GetFileName(Path.GetDirectoryName(entry.Value)).Trim('_');
            SoundType type = entry.Value.EndsWith(".mp3") ? SoundType.BGM
                : folder == "UI_principale" ? SoundType.UI
                : folder == "Scenario" ? SoundType.VOICE : SoundType.SFX;
            Add(root, libraries, folder, entry.Key, type, Path.GetFileNameWithoutExtension(entry.Value));
        }
        for (SoundName n = SoundName.MORNING_TRACK_A; n <= SoundName.MORNING_TRACK_E; n++)
            Add(root, libraries, "General", n, SoundType.BGM, n.ToString());
        return root;
    }

    static void Add(GameObject root, Dictionary<string, AudioLibrary> libraries, string library, SoundName name, SoundType type, string clip) {
        if (!libraries.TryGetValue(library, out AudioLibrary lib)) {
            GameObject go = new GameObject(library);
            go.transform.SetParent(root.transform);
            lib = libraries[library] = go.AddComponent<AudioLibrary>();
            lib.name = library;
            lib.sounds = new List<Sound>();
        }
        lib.sounds.Add(new Sound { name = name, type = type, clips = new List<AudioClip> { Resources.Load<AudioClip>("sounds/" + clip) } });
    }
}
