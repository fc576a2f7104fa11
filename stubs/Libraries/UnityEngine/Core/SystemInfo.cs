// Stand-in for Unity's SystemInfo (UnityEngine): the device's model, name, system and id.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "StandIn Phone";
        public static string deviceName { get; set; } = "StandIn";
        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";
        /// <summary>One id per data folder, kept in it.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.dataFolder, "device-id.txt");
                if (!File.Exists(f)) { Directory.CreateDirectory(Application.dataFolder); File.WriteAllText(f, Guid.NewGuid().ToString("N")); }
                return File.ReadAllText(f).Trim();
            }
        }
    }
}
