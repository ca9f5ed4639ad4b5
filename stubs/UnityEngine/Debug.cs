// Stand-in for the Unity engine's Debug and Application: log lines go to the console (and to
// Application.logMessageReceived listeners); Application gives persistentDataPath (from the environment variable
// UNITY_PERSISTENT_DATA_PATH, else a folder under the system temp dir), platform and settings values.
// OpenURL opens nothing: it is logged; Quit saves PlayerPrefs and sets QuitRequested for the start.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, string message, string stack = "")
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public delegate void LowMemoryCallback();
        public static event LowMemoryCallback lowMemory;

        internal static void RaiseLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
        /// <summary>Stand-in: lets the start report low memory as the device would.</summary>
        public static void RaiseLowMemory() => lowMemory?.Invoke();

        static string s_Persistent;
        public static string persistentDataPath
        {
            get
            {
                if (s_Persistent == null)
                {
                    string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "GameData");
                    Directory.CreateDirectory(p);
                    s_Persistent = p;
                }
                return s_Persistent;
            }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.calnero.puzzlecafe";

        public static void OpenURL(string url) => Debug.Log($"Application.OpenURL (not opened here): {url}");
        public static void Quit()
        {
            PlayerPrefs.Save();
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        /// <summary>Stand-in: set when the code asked to quit; the start ends its loop on it.</summary>
        public static bool QuitRequested { get; private set; }
    }
}
