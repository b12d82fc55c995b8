// Stands in for UnityEngine's platform services: Time, Application, PlayerPrefs, Resources, TextAsset, ScriptableObject, Debug, Random, WWW. A small working replacement (simulated clock, files under persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Runs on a simulated clock that advances one fixed step per frame, and reads files from the
    /// program folder and persistentDataPath. Random starts from seed 0, so each run yields the
    /// same sequence, unlike Unity, which seeds at startup.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    // Fixed simulated time: each frame lasts 0.02 s of real time, scaled by timeScale.
    public static class Time
    {
        internal const float Step = 0.02f;
        internal static double clock, realClock;
        static float scale = 1f, dt;

        internal static void Advance()
        {
            dt = Step * scale;
            clock += dt;
            realClock += Step;
        }
        internal static void ResetClock() { clock = 0; realClock = 0; scale = 1f; dt = 0f; }

        public static float time { get { return (float)clock; } }
        public static float deltaTime { get { return dt; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float unscaledTime { get { return (float)realClock; } }
        /// <summary>
        /// Advances only with simulated frames, not with wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realClock; } }
        // One fixed step runs per frame, so a fixed step lasts as long as a scaled frame.
        public static float fixedDeltaTime { get { return Step * scale; } }
        public static int frameCount { get { return Engine.Frame; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed at Android, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English; // host: the setter
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("JOGO_DADOS");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jogo");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            try { h(condition, stackTrace, type); } catch (Exception) { }
        }

        internal static void ResetState() { logMessageReceived = null; systemLanguage = SystemLanguage.English; }
    }

    public static class Debug
    {
        static void Write(string prefix, string msg, string stack, LogType type)
        {
            Engine.Log.Add(prefix + msg);
            if (Environment.GetEnvironmentVariable("JOGO_LOG") == "1") Console.Error.WriteLine(prefix + msg + (string.IsNullOrEmpty(stack) ? "" : "\n" + stack));
            Application.RaiseLog(msg, stack ?? "", type);
        }

        public static void Log(object message) { Write("", message == null ? "Null" : message.ToString(), null, LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message == null ? "Null" : message.ToString(), null, LogType.Warning); }
        public static void LogError(object message) { Write("Error: ", message == null ? "Null" : message.ToString(), null, LogType.Error); }
        public static void LogException(Exception exception)
        {
            string where = "";
            if (exception.StackTrace != null)
            {
                string first = exception.StackTrace.Split('\n')[0].Trim();
                where = " (" + first + ")";
            }
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + where, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random(0);
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * (float)rng.NextDouble(); }
        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    // Kept in "prefs.txt" under persistentDataPath: one "kind<TAB>key<TAB>value" line per key (kind i, f or s).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        internal static void Reload()
        {
            prefs = new Dictionary<string, object>();
            string p = FilePath;
            if (!File.Exists(p)) return;
            foreach (var line in File.ReadAllLines(p))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), v = Unescape(parts[2]);
                if (parts[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[key] = i;
                else if (parts[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) prefs[key] = f;
                else if (parts[0] == "s") prefs[key] = v;
            }
        }

        static Dictionary<string, object> Prefs { get { if (prefs == null) Reload(); return prefs; } }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var kv in Prefs)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                b.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, b.ToString());
        }

        /// <summary>
        /// Each set or delete rewrites the whole file at once, whereas Unity keeps changes in
        /// memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Prefs[key] = value; Save(); }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text { get { return m_Text; } }
        /// <summary>
        /// Re-encodes the text as UTF-8, whereas Unity returns the asset's raw bytes.
        /// </summary>
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
        public override string ToString() { return m_Text; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable runs here, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Cloner.New(typeof(T)); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { registry[path] = asset; } // host

        public static Object Load(string path) { return Load<Object>(path); }
        public static T Load<T>(string path) where T : Object
        {
            if (registry.TryGetValue(path, out var o) && o is T t && !Object.IsNull(o)) return t;
            // Without a registry entry, only TextAsset requests are met, from .json or .txt files,
            // whereas Unity loads any asset type from its Resources folders.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    // Reads at once: "jar:file://<archive>!/<entry>" is the file <entry> under the program's folder; file:// URLs and plain paths are files.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        public string url { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string path = null;
            int bang = url.IndexOf("!/", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.Ordinal) && bang >= 0) path = Path.Combine(AppContext.BaseDirectory, url.Substring(bang + 2));
            else if (url.StartsWith("file://", StringComparison.Ordinal)) path = url.Substring(7);
            else if (url.Contains("://")) error = "Cannot connect to destination host";
            else path = url;
            if (path == null) return;
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception) { error = "Couldn't open file " + path; }
        }

        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
        public string text
        {
            get
            {
                if (m_Bytes == null) return "";
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
    }
}
