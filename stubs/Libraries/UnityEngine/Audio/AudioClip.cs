// Stand-in for Unity's AudioClip (UnityEngine): a silent clip that knows its length and format.
namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        public int samples;
        public int frequency = 44100;
        public int channels = 1;
        AudioDataLoadState m_LoadState = AudioDataLoadState.Loaded;

        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public AudioDataLoadState loadState => m_LoadState;
        public bool preloadAudioData = true;

        public bool LoadAudioData() { m_LoadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { m_LoadState = AudioDataLoadState.Unloaded; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        // What Resources hands out for a clip path: 2 s of silence named after the path.
        public static AudioClip CreatePlaceholder(string name) => Create(name, 2 * 44100, 1, 44100, false);
    }
}
