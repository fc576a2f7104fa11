// Stand-in for Unity's Debug (UnityEngine): the log, printed to standard output ("Warning: ", "Error: " prefixes).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This stub always returns false, whereas Unity returns true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        internal static void Write(LogType type, string message, string stackTrace = "")
        {
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? ""); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message)); }

        /// <summary>
        /// The Draw calls and Break do nothing in this stub, whereas Unity draws these lines in the
        /// Scene view and pauses the Editor on Break.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }
}
