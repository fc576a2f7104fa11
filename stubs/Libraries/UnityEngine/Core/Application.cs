// Stand-in for Unity's Application (UnityEngine): data paths in the data folder, platform, network state, OpenURL, Quit, the log event.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Data paths live under a folder in the temp directory unless SetDataFolder names another one,
    /// and SetDataFolder also restores network reachability and clears lastOpenedURL. Unlike Unity,
    /// platform can be set and starts as Android, isEditor is always false and isPlaying always
    /// true, and OpenURL only records and logs the URL instead of opening it.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug.Log* line, as Unity's event.</summary>
        public static event LogCallback logMessageReceived;

        internal static string dataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data");

        internal static void SetDataFolder(string folder)
        {
            dataFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "unity-standin-data") : folder);
            Directory.CreateDirectory(dataFolder);
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            lastOpenedURL = null;
        }

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h != null) h(message, stackTrace, type);
        }

        /// <summary>dataFolder/persistent (created on demand).</summary>
        public static string persistentDataPath
        {
            get { string p = Path.Combine(dataFolder, "persistent"); Directory.CreateDirectory(p); return p; }
        }
        public static string temporaryCachePath
        {
            get { string p = Path.Combine(dataFolder, "cache"); Directory.CreateDirectory(p); return p; }
        }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// <summary>Settable so tests can play "no network".</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.game";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.French;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>The last URL the game asked to open (it is also logged).</summary>
        public static string lastOpenedURL { get; private set; }
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit() { Engine.Quit(); }
    }
}
