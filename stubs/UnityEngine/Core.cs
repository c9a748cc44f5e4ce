// Stand-in for the Unity engine: Time, PlayerPrefs, Application, Input, Debug, QualitySettings, attributes, yield instructions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
namespace UnityEngine {
public static class Time {
    internal static float scale = 1f;
    public static float time { get; internal set; }
    /// <summary>
    /// Engine.Step sets this every frame to a fixed 0.02 seconds times timeScale. In Unity it
    /// follows the real length of each frame.
    /// </summary>
    public static float deltaTime { get; internal set; }
    public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
    public static float timeScale {
        get { return scale; }
        set { if (value < 0f) { Debug.LogError("timeScale can't go below 0"); return; } scale = value; }
    }
}

public static class PlayerPrefs {
    static Dictionary<string, object> data;
    internal static string FilePath { get { string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p; } }
    static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }
    internal static IEnumerable<KeyValuePair<string, object>> Entries { get { List<string> k = new List<string>(Data.Keys); k.Sort(StringComparer.Ordinal); foreach (string s in k) yield return new KeyValuePair<string, object>(s, data[s]); } }

    // File: one entry a line, "i|f|s <TAB> key <TAB> value", tabs/newlines/backslashes escaped.
    internal static void Load() {
        data = new Dictionary<string, object>();
        if (!File.Exists(FilePath)) return;
        foreach (string line in File.ReadAllLines(FilePath)) {
            string[] p = line.Split('\t');
            if (p.Length != 3) continue;
            string key = Unescape(p[1]), v = Unescape(p[2]);
            if (p[0] == "i") { int i; if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) data[key] = i; }
            else if (p[0] == "f") { float f; if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) data[key] = f; }
            else data[key] = v;
        }
    }
    static void Write() {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, object> kv in Entries) {
            string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
            string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
            sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
        }
        try {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        } catch (Exception e) { Debug.LogError("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
    }
    static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
    static string Unescape(string s) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++) {
            if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
            else sb.Append(s[i]);
        }
        return sb.ToString();
    }
    /// <summary>
    /// Every set rewrites the whole file at once. Unity keeps changes in memory until
    /// PlayerPrefs.Save is called or the application quits.
    /// </summary>
    static void Set(string key, object v) { Data[key] = v; Write(); }
    public static void SetInt(string key, int value) { Set(key, value); }
    public static void SetFloat(string key, float value) { Set(key, value); }
    public static void SetString(string key, string value) { Set(key, value ?? ""); }
    public static int GetInt(string key) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : 0; }
    public static float GetFloat(string key) { object v; return Data.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
    public static string GetString(string key) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : ""; }
    public static bool HasKey(string key) { return Data.ContainsKey(key); }
    public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
}

public static class Application {
    public static int targetFrameRate { get; set; } = -1;
    public static int loadedLevel { get { return Engine.sceneIndex; } }
    public static string loadedLevelName { get { return Engine.sceneName; } }
    public static void LoadLevel(string name) { Engine.LoadScene(name); }
    public static void LoadLevel(int index) { Engine.LoadScene(index); }
    /// <summary>
    /// Only prints the address; Unity opens it in the default browser.
    /// </summary>
    public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    /// <summary>
    /// Only raises the flag that Program's read loop checks. Unity closes the running player.
    /// </summary>
    public static void Quit() { Engine.QuitRequested = true; }
}

public enum KeyCode { Escape = 27, G = 103 }

public static class Input {
    public static bool GetKeyDown(KeyCode key) { return Engine.keysThisFrame.Contains(key); }
}

public static class QualitySettings {
    static int level = 0;
    public static int GetQualityLevel() { return level; }
    public static void SetQualityLevel(int index) { level = index; Console.WriteLine("Quality level: " + index); }
}

public static class Debug {
    public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
    public static void LogError(object message) { Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString())); }
    /// <summary>
    /// Both overloads draw nothing. Unity draws the ray in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal System.Collections.IEnumerator routine;
    internal string methodName;
    internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
    internal bool done, endOfFrame;
    internal int frame;
    internal float resumeAt;
    internal Coroutine() { }
}

/// <summary>
/// The header text is ignored. Unity shows it above the field in the Inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public sealed class SerializeField : Attribute { }
}
