// Stand-in for Unity's engine (UnityEngine): the platform services — Time, Input, KeyCode,
// Application, Screen, Debug, PlayerPrefs, Resources, TextAsset, WWW, GUI and Profiler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>A fixed step of 1/60 s per frame (see Driver.Step).</summary>
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double scaledTime, realTime;
        static float scale = 1;

        public static float deltaTime => Step * scale;
        public static float unscaledDeltaTime => Step;
        public static float time => (float)scaledTime;
        public static float realtimeSinceStartup => (float)realTime;
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static int frameCount { get; internal set; }

        internal static void Reset() { scaledTime = realTime = 0; scale = 1; frameCount = 0; }
        internal static void EndFrame() { scaledTime += deltaTime; realTime += Step; }
    }

    /// <summary>The keys the scripts read (Escape, Backspace) and a few common ones for the host's `key` command.</summary>
    public enum KeyCode { Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>True during the frame after Driver.PressKey(key).</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>The last pointer position the Driver knows (set by its pointer part).</summary>
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        /// <summary>$SOLITAIRE_DATA, else ~/.solitaire; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("SOLITAIRE_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".solitaire");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets Driver.HasQuit.</summary>
        public static void Quit()
        {
            if (Driver.HasQuit) return;
            Driver.HasQuit = true;
            Engine.SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    /// <summary>Writes to standard error, so the host's standard output stays clean.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine("[log] " + message);
        public static void LogError(object message)
        {
            Engine.errors.Add(message?.ToString());
            Console.Error.WriteLine("[error] " + message);
        }
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath: read on first use, written by Save() and at Quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        if (p.Value.ValueKind == JsonValueKind.String) data[p.Name] = p.Value.GetString();
                        else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i)) data[p.Name] = i;
                    }
                }
                return data;
            }
        }

        internal static void Reload() => data = null;

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();

        public static void Save()
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in Data)
                {
                    if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                    else w.WriteString(kv.Key, (string)kv.Value);
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(FilePath, stream.ToArray());
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path) => Load<Object>(path);

        /// <summary>What Driver.RegisterResource registered under the path, else Assets/Resources/&lt;path&gt;.json or .txt as a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (registered.TryGetValue(path, out var o) && o is T found && !o.destroyed) return found;
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Done at once: only whether the local file (a path or a file:// URL) is there; there is no network.</summary>
    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (url.Contains("://") && !url.StartsWith("file://")) error = "no network: " + url;
            else if (!File.Exists(path)) error = "file not found: " + path;
        }
        public string error { get; }
    }

    public static class GUI
    {
        internal static List<string> labels = new List<string>();
        internal static readonly List<string> pendingClicks = new List<string>(), clicks = new List<string>();

        /// <summary>Records the label; true when Driver.ClickGui(text) was asked for this frame.</summary>
        public static bool Button(Rect position, string text)
        {
            labels.Add(text);
            return clicks.Remove(text);
        }
    }

    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
    }
}
