// Stand-in for the Unity engine (not rebuilt here): math values, Time, Random, Debug, Application, PlayerPrefs, plain assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size => new Vector2(width, height);
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random s_rnd = new System.Random();
        /// <summary>Integer in [min, max) (min when the range is empty).</summary>
        public static int Range(int min, int max) => max > min ? s_rnd.Next(min, max) : min;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", "", LogType.Error);

        /// <summary>Logs an exception as one line (type, message, innermost frame), as the engine does for a failing message.</summary>
        internal static void LogEx(Exception e)
        {
            string[] a = (e.StackTrace ?? "").Split('\n');
            Write(e.GetType().Name + ": " + e.Message + " " + a[0].Trim(), e.StackTrace ?? "", LogType.Exception);
        }

        static void Write(string strMsg, string strStack, LogType eType)
        {
            string strPrefix = eType == LogType.Log ? "" : eType == LogType.Warning ? "Warning: " : "Error: ";
            Console.Out.WriteLine(strPrefix + strMsg);
            Console.Out.Flush();
            // Handlers of logMessageReceived get an empty stack trace here for Log, LogWarning and
            // LogError. Unity passes them the stack of the call, as far as its stack trace
            // settings allow.
            Application.RaiseLog(strMsg, strStack, eType);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static string s_strData;

        public static string persistentDataPath
        {
            get
            {
                if (s_strData == null)
                {
                    // The folder comes from the HOTFIX_DATA environment variable, or else a
                    // .hotfix-data folder in the user profile, and is created on first read. Unity
                    // instead uses its own per-company, per-product location.
                    string strEnv = Environment.GetEnvironmentVariable("HOTFIX_DATA");
                    s_strData = string.IsNullOrEmpty(strEnv) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hotfix-data") : strEnv;
                    Directory.CreateDirectory(s_strData);
                }
                return s_strData;
            }
        }

        /// <summary>
        /// This is always the Assets folder beside the program, as in the Unity editor. In a built
        /// Unity player it would be the player's data folder.
        /// </summary>
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        internal static void RaiseLog(string strMsg, string strStack, LogType eType) => logMessageReceived?.Invoke(strMsg, strStack, eType);

        internal static void Reset()
        {
            s_strData = null;
            logMessageReceived = null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_map;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Map => s_map ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") => Map.TryGetValue(key, out string s) ? s : defaultValue;

        public static void SetString(string key, string value)
        {
            Map[key] = value ?? "";
            // Each SetString writes the whole JSON file at once. Unity writes PlayerPrefs to disk
            // only on Save or when the application quits.
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Map));
        internal static void Reset() => s_map = null;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>Blank placeholder image (art is not shipped); its name is the asset path or sprite name.</summary>
    public class Sprite : Object { }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}

namespace UnityEngine.Playables
{
    /// <summary>Only here so that `using UnityEngine.Playables;` resolves.</summary>
    public enum PlayState { Paused, Playing }
}
