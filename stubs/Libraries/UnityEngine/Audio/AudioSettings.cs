// Stand-in for Unity's AudioSettings (UnityEngine): the audio clock and output format.
namespace UnityEngine
{
    public static class AudioSettings
    {
        // The audio clock runs with the simulated real time, so it is deterministic under the player loop.
        public static double dspTime => Time.realtimeSinceStartup;
        public static int outputSampleRate => 44100;
    }
}
