// Stand-in for UnityEngine's Application, Debug and PlayerPrefs (Unity 4.x API surface used by this project); the hooks hand calls to the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static Action<string, object[]> onExternalCall;
        public static Action<string> onExternalEval, onLoadLevel, onOpenURL;
        public static Action onQuit;
        static readonly List<string> levels = new List<string>();
        static string pendingLevel;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory().Replace('\\', '/') + "/Data";
        /// <summary>
        /// This stays false even if the host sets platform to a web player value, unlike Unity,
        /// where it follows the running platform.
        /// </summary>
        public static bool isWebPlayer { get { return false; } }
        public static string absoluteURL { get; set; } = "";
        public static bool runInBackground { get; set; }
        public static bool isQuitting { get; private set; }
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; } = "";

        /// <summary>
        /// Indices count only the levels loaded so far by name, in load order, rather than a build
        /// list as in Unity, and a negative index throws. LoadLevel by name accepts any name, where
        /// Unity logs an error for a level not in the build.
        /// </summary>
        public static void LoadLevel(int index) { if (index < levels.Count) LoadLevel(levels[index]); else Debug.LogError("Level " + index + " couldn't be loaded"); }
        public static void LoadLevel(string name) { pendingLevel = name; }
        // The level loads at the end of the frame: objects not kept by DontDestroyOnLoad go, then the host builds the new scene.
        internal static void FinishFrame()
        {
            if (pendingLevel == null) return;
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject g in GameObject.scene.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keep) g.DestroyNow();
            if (!levels.Contains(name)) levels.Add(name);
            loadedLevel = levels.IndexOf(name);
            loadedLevelName = name;
            if (onLoadLevel != null) onLoadLevel(name);
        }

        public static void Quit()
        {
            isQuitting = true;
            foreach (MonoBehaviour b in PlayerLoop.behaviours.ToArray()) if (!b.destroyed) b.Call("OnApplicationQuit");
            if (onQuit != null) onQuit();
        }
        public static void ExternalCall(string functionName, params object[] args)
        {
            if (onExternalCall != null) onExternalCall(functionName, args);
            else Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }
        public static void ExternalEval(string script)
        {
            if (onExternalEval != null) onExternalEval(script); else Console.WriteLine("ExternalEval " + script);
        }
        public static void OpenURL(string url)
        {
            if (onOpenURL != null) onOpenURL(url); else Console.WriteLine("OpenURL " + url);
        }
        public static void RegisterLogCallback(LogCallback handler) { Debug.callback = handler; }

        internal static void Reset()
        {
            onExternalCall = null;
            onExternalEval = onLoadLevel = onOpenURL = null;
            onQuit = null;
            levels.Clear();
            pendingLevel = null;
            loadedLevel = 0;
            loadedLevelName = "";
            isQuitting = false;
            Debug.callback = null;
        }
    }

    public sealed class Debug
    {
        internal static Application.LogCallback callback;
        public static bool logToConsole = true;
        static bool logging;
        public static void Log(object message) { Write(message, LogType.Log); }
        /// <summary>
        /// The context object is ignored. Unity uses it to point at that object from the console
        /// entry.
        /// </summary>
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (logToConsole) (type == LogType.Error ? Console.Error : Console.Out).WriteLine(text);
            if (callback == null || logging) return;
            logging = true;
            try { callback(text, type == LogType.Error ? Environment.StackTrace : "", type); }
            finally { logging = false; }
        }
    }

    // Kept in a text file (one "kind<TAB>key<TAB>value" line each, escaped); filePath may be set by the host.
    public sealed class PlayerPrefs
    {
        public static string filePath = Path.Combine(Path.GetTempPath(), "HomeDesign.playerprefs");
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values()
        {
            if (values != null && loadedFrom == filePath) return values;
            values = new Dictionary<string, object>();
            loadedFrom = filePath;
            if (!File.Exists(filePath)) return values;
            foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
            return values;
        }
        /// <summary>
        /// Every change is written to the file at once. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values()[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }
        public static void DeleteAll() { Values().Clear(); Save(); }
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values())
                sb.Append(kv.Value is int ? "i" : kv.Value is float ? "f" : "s").Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t')
                    .Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
        }
    }
}
