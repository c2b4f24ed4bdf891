// Stand-in for the engine's runtime services: time, keys fed by the start, logging, application
// and screen settings (from the environment), PlayerPrefs kept in a file, Resources from blank
// placeholder files and registered prefabs, scenes and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    static class Settings
    {
        public static string Get(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
        public static string DataFolder
        {
            get
            {
                string dir = Get("UNITY_DATA", Path.Combine(Path.GetTempPath(), "brawler-data"));
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        /// <summary>
        /// Unity caps deltaTime at Time.maximumDeltaTime after a long frame; here any realDelta
        /// passes straight through, scaled only by timeScale.
        /// </summary>
        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            realtimeSinceStartup += realDelta;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
    }

    // Keys are held by the start's `key` command for a time; down and up last one frame each.
    public static class Input
    {
        static readonly Dictionary<KeyCode, float> s_Pending = new Dictionary<KeyCode, float>();
        static readonly Dictionary<KeyCode, float> s_Held = new Dictionary<KeyCode, float>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static float s_Clock;

        internal static void Press(KeyCode key, float seconds) { lock (s_Pending) s_Pending[key] = seconds; }
        internal static void BeginFrame()
        {
            s_Clock += Time.deltaTime;
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyValuePair<KeyCode, float> held in s_Held.ToList())
                if (s_Clock >= held.Value) { s_Held.Remove(held.Key); s_Up.Add(held.Key); }
            lock (s_Pending)
            {
                foreach (KeyValuePair<KeyCode, float> p in s_Pending)
                {
                    if (!s_Held.ContainsKey(p.Key)) s_Down.Add(p.Key);
                    s_Held[p.Key] = s_Clock + p.Value;
                }
                s_Pending.Clear();
            }
        }
        public static bool GetKey(KeyCode key) { return s_Held.ContainsKey(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors print exactly like Log, with no severity tag, unlike Unity's
        /// console, which marks each level.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { English, Korean, Japanese, Chinese, Unknown }

    public static class Application
    {
        public static string version { get; internal set; } = "1.0";
        public static RuntimePlatform platform { get { return Enum.Parse<RuntimePlatform>(Settings.Get("UNITY_PLATFORM", "Android")); } }
        public static SystemLanguage systemLanguage { get { return Enum.Parse<SystemLanguage>(Settings.Get("UNITY_LANGUAGE", "English")); } }
        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        /// <summary>
        /// Runs even in the editor platforms and ends the process at once; Unity ignores Quit while
        /// playing in the Editor.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            Engine.SendToAll("OnApplicationQuit");
            Environment.Exit(0);
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int sleepTimeout;
        public static int width = 1280, height = 720;
        /// <summary>
        /// The fullscreen flag is ignored and only the two numbers are stored; Unity applies the
        /// mode too.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath { get { return Path.Combine(Settings.DataFolder, "playerprefs.json"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return s_Values;
            }
        }
        static readonly object s_Lock = new object();
        /// <summary>
        /// Each set rewrites the whole JSON file at once, so Save below does nothing; Unity keeps
        /// changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, string value) { lock (s_Lock) { Values[key] = value; File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); } }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int fallback = 0) { return HasKey(key) ? int.Parse(Values[key]) : fallback; }
        public static float GetFloat(string key, float fallback = 0) { return HasKey(key) ? float.Parse(Values[key], System.Globalization.CultureInfo.InvariantCulture) : fallback; }
        public static string GetString(string key, string fallback = "") { return HasKey(key) ? Values[key] : fallback; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void Save() { }
    }

    public class Texture2D : Object
    {
        public int width = 1, height = 1;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect and pivot are dropped, and the sprite only takes the texture and its name; Unity
        /// builds the sprite from that region and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static string Root { get { return Settings.Get("UNITY_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources")); } }

        // A sprite or clip exists where a placeholder file lies under the path; null elsewhere.
        static Object LoadFile(string file, Type type)
        {
            string key = type.Name + ":" + file;
            if (!s_Cache.TryGetValue(key, out Object o))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // Placeholder sprites carry a 1 by 1 texture, whatever the image file holds.
                if (type == typeof(Sprite)) o = new Sprite { name = name, texture = new Texture2D { name = name } };
                else o = new AudioClip { name = name };
                s_Cache[key] = o;
            }
            return o;
        }

        static string[] Extensions(Type type)
        {
            return type == typeof(Sprite) ? new[] { ".png", ".jpg" } : new[] { ".wav", ".ogg", ".mp3" };
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Prefabs.TryGetValue(path, out GameObject go) ? go as T : null;
            foreach (string ext in Extensions(typeof(T)))
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return (T)LoadFile(file, typeof(T));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => Extensions(typeof(T)).Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)LoadFile(f, typeof(T))).ToArray();
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Deferred to the end of the frame, through the builder the start registered.
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Assertions { static class Assert { } }
namespace UnityEngine.iOS { static class Device { } }
