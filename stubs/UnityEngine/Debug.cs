// Stand-in for the Unity engine: Debug (logs to the console and to Application.logMessageReceived) and PlayerPrefs
// (kept in a file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true here, unlike Unity, where it is true only in the Editor and in development
        /// builds and false in release players.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(LogType type, string message)
        {
            var text = type == LogType.Log ? message : type + ": " + message;
            lock (typeof(Debug))
            {
                if (type == LogType.Log) Console.Out.WriteLine(text); else Console.Error.WriteLine(text);
            }
            Application.RaiseLog(message, type == LogType.Exception ? "" : Environment.StackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is dropped here, whereas Unity ties the message to it so that
        /// selecting the message in the Editor console highlights that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString() ?? "Assertion failed"); }
        /// <summary>
        /// Empty here, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        // Saved when the process ends, as the engine saves on quit.
        static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Save(); }
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // One line a key: type letter, tab, escaped key, tab, escaped value.
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        var key = Unescape(parts[1]); var v = Unescape(parts[2]);
                        switch (parts[0])
                        {
                            case "i": s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                            case "f": s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                            default: s_Values[key] = v; break;
                        }
                    }
                return s_Values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Unity stores these values in a per-platform store, such as the registry on Windows; this
        /// stub writes them to its own text file instead.
        /// </summary>
        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                if (s_Values == null) return;
                var sb = new StringBuilder();
                foreach (var kv in s_Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is IFormattable f ? f.ToString(kv.Value is float ? "R" : null, CultureInfo.InvariantCulture) : (string)kv.Value;
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) Values.Remove(key); }
        public static void DeleteAll() { lock (typeof(PlayerPrefs)) Values.Clear(); }

        public static void SetString(string key, string value) { lock (typeof(PlayerPrefs)) Values[key] = value ?? ""; }
        public static void SetInt(string key, int value) { lock (typeof(PlayerPrefs)) Values[key] = value; }
        public static void SetFloat(string key, float value) { lock (typeof(PlayerPrefs)) Values[key] = value; }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }
    }
}
