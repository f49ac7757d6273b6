// Stand-in for the Unity engine: time, input, screen, application, preferences and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>
    /// The pointer the host set for this frame; there is no touch screen, so it is a mouse.
    /// </summary>
    public static class Input
    {
        internal static bool down;
        internal static bool wasDown;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => 0;

        public static bool GetMouseButton(int button) => down;
        public static bool GetMouseButtonDown(int button) => down && !wasDown;
        public static bool GetMouseButtonUp(int button) => !down && wasDown;
    }

    /// <summary>
    /// The screen size, in pixels, set by the host.
    /// </summary>
    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        OSXPlayer,
        IPhonePlayer
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "PersistentData");

        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// A folder of the stand-in's own, never the working folder; a test may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        public static void Quit()
        {
            Engine.quitting = true;
        }

        /// <summary>
        /// At the end of the frame every object not kept by DontDestroyOnLoad goes, and the scene is
        /// built again.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
        }
    }

    /// <summary>
    /// Kept in memory for the process.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void Save()
        {
        }
    }

    /// <summary>
    /// Writes to standard error, so that the host's own lines on standard output stay readable.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
