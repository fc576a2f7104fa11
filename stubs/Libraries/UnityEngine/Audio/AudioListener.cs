// Stand-in for Unity's AudioListener (UnityEngine): the ears in the scene, with the global volume and pause.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        // While set, every AudioSource stands still (its time does not advance), as Unity.
        public static bool pause;
    }
}
