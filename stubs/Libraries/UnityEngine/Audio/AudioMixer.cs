// Stand-in for Unity's AudioMixer (UnityEngine.Audio): an asset holding the group tree and the exposed
// parameters. Poured from JSON by Resources:
//   { "groups": ["Master", "Master/BGM", "Master/SFX", ...], "exposed": { "MASTER.volume": 0, "Cutoff": 22000 } }
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        // Group paths from the root, "/"-separated; a group's name is its last segment.
        public string[] groups = new string[0];
        // Exposed parameter names and their authored values (volumes in dB).
        public Dictionary<string, float> exposed = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup;

        Dictionary<string, float> m_Overrides = new Dictionary<string, float>();
        Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            m_Overrides[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (m_Overrides.TryGetValue(name, out value)) return true;
            return exposed.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            m_Overrides.Remove(name);
            return exposed.ContainsKey(name);
        }

        // Groups whose path holds subPath's segments in a row, e.g. "BGM" matches "Master/BGM"
        // and its children; "" or "Master" gives them all.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            string[] want = string.IsNullOrEmpty(subPath) ? new string[0] : subPath.Trim('/').Split('/');
            foreach (string path in groups)
            {
                string[] seg = path.Trim('/').Split('/');
                bool match = want.Length == 0;
                for (int i = 0; !match && i + want.Length <= seg.Length; i++)
                {
                    match = true;
                    for (int j = 0; j < want.Length && match; j++)
                        match = string.Equals(seg[i + j], want[j], System.StringComparison.OrdinalIgnoreCase);
                }
                if (match) found.Add(Group(path));
            }
            return found.ToArray();
        }

        AudioMixerGroup Group(string path)
        {
            if (!m_Groups.TryGetValue(path, out var g))
            {
                string n = path.Trim('/');
                g = new AudioMixerGroup { name = n.Substring(n.LastIndexOf('/') + 1), m_Mixer = this };
                m_Groups[path] = g;
            }
            return g;
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixer m_Mixer;
        public AudioMixer audioMixer => m_Mixer;
    }
}
