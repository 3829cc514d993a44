// Stand-in for Unity's runtime services: Time (every frame lasts 1/60 s of unscaled time), Debug (one
// line to standard output), Application (persistentDataPath from UNITY_PERSISTENT_DATA_PATH, else
// ./persistent), PlayerPrefs (kept in a file there), Screen, SystemInfo, QualitySettings and Cursor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unity counts real time since startup, but here it is the simulated unscaled time, 1/60 s
        /// per frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            unscaledTime += FrameSeconds;
            deltaTime = FrameSeconds * _timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception)
        {
            var where = (exception.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => !l.StartsWith("at System.")) ?? "";
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + where);
        }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string _path;

        /// <summary>A PlayerLoop.Reset starts a fresh run that has not quit.</summary>
        static Application() { PlayerLoop.Resetting += () => HasQuit = false; }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This value is only stored: frames last 1/60 s whatever is set, unlike Unity, which paces
        /// frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "stand-in"; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool HasQuit { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                if (_path == null)
                {
                    _path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(_path)) _path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                }
                Directory.CreateDirectory(_path);
                return _path;
            }
            // Unity's persistentDataPath is read-only, but this setter exists and also drops the
            // cached PlayerPrefs so they reload from the new folder.
            set { _path = value; PlayerPrefs.Forget(); }
        }

        /// <summary>
        /// Unity's Quit ends the player, but this one only sends OnApplicationQuit once, sets
        /// HasQuit and returns.
        /// </summary>
        public static void Quit()
        {
            if (HasQuit) return;
            // The player tells every behaviour before it quits.
            PlayerLoop.SendApplicationMessage("OnApplicationQuit");
            Debug.Log("Application.Quit");
            HasQuit = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        internal static void Forget() { _values = null; }

        /// <summary>
        /// Every set writes the whole file at once, where Unity may hold changes until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) ? v.GetInt32() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) ? v.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v.GetString() : defaultValue; }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values, unlike Unity, which reports the device's screen.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static float dpi { get { return 160f; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "stand-in"; } }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
