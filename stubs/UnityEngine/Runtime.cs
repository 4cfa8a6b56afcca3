// Stand-in for UnityEngine's runtime services: Time at a fixed frame step, Input fed by the start,
// Debug printing, PlayerPrefs kept in a file, Application, Screen and Random. Written for this
// project from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += deltaTime;
            // realtimeSinceStartup advances by the same fixed step as time, not by the wall clock
            // as in Unity.
            realtimeSinceStartup += step;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = levelLoadTime = 0;
            frameCount = 0;
        }
    }

    /// <summary>Keyboard, mouse and touch state, set by the start between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, bool> queued = new Dictionary<KeyCode, bool>();
        static bool mouseHeld, mouseQueued, mouseDown, mouseUp;
        static int touchesQueued = -1;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get; private set; }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        /// <summary>
        /// Always returns 0 for any axis name, instead of reading Unity's configured input axes.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>Presses (true) or releases (false) a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { queued[key] = pressed; }
        /// <summary>Moves the pointer; pressed sets the left button from the next frame on.</summary>
        public static void SetPointer(Vector3 position, bool pressed) { mousePosition = position; mouseQueued = pressed; }
        public static void SetTouchCount(int count) { touchesQueued = count; }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (var change in queued)
            {
                if (change.Value && held.Add(change.Key)) down.Add(change.Key);
                if (!change.Value) held.Remove(change.Key);
            }
            queued.Clear();
            mouseDown = mouseQueued && !mouseHeld;
            mouseUp = !mouseQueued && mouseHeld;
            mouseHeld = mouseQueued;
            if (touchesQueued >= 0) { touchCount = touchesQueued; touchesQueued = -1; }
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); queued.Clear();
            mouseHeld = mouseQueued = mouseDown = mouseUp = false;
            touchCount = 0; touchesQueued = -1;
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("[log] " + message); }
        public static void LogWarning(object message) { Engine.Log("[warning] " + message); }
        public static void LogError(object message) { Engine.Log("[error] " + message); }
        public static void LogException(Exception exception) { Engine.ReportException(exception); }
    }

    /// <summary>Preferences kept as JSON in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && (v is long || v is double) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is long || v is double) ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        /// <summary>Forgets what is in memory; the file is read again on next use.</summary>
        internal static void Reload() { values = null; }
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>GAME_DATA_PATH, else ~/.local/share/RadioGame; the start or a test may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RadioGame");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only. This setter lets the start or a test point
            // it elsewhere, and PlayerPrefs rereads its file once the path changes.
            set { dataPath = value; }
        }
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run repeats the same sequence until InitState is called. Unity
        /// seeds from a changing value at start-up.
        /// </summary>
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }
}
