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
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator *(float f, Vector2 a) => a * f;
        public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.x / f, a.y / f);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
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
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Abs(float v) => Math.Abs(v);
        public static int Abs(int v) => Math.Abs(v);
        public static int FloorToInt(float v) => (int)Math.Floor(v);
        public static int RoundToInt(float v) => (int)Math.Round(v);
        public static int CeilToInt(float v) => (int)Math.Ceiling(v);
        public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
    }

    public static class Random
    {
        static readonly System.Random s_rnd = new System.Random();
        /// <summary>Integer in [min, max) (min when the range is empty).</summary>
        public static int Range(int min, int max) => max > min ? s_rnd.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)s_rnd.NextDouble() * (max - min);
        public static float value => (float)s_rnd.NextDouble();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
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
                    string strEnv = Environment.GetEnvironmentVariable("HOTFIX_DATA");
                    s_strData = string.IsNullOrEmpty(strEnv) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hotfix-data") : strEnv;
                    Directory.CreateDirectory(s_strData);
                }
                return s_strData;
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static bool isPlaying { get; internal set; } = true;
        /// <summary>Asks the player to stop: isPlaying turns false (the driver stops stepping and calls EngineLoop.Quit).</summary>
        public static void Quit() => isPlaying = false;
        internal static void RaiseLog(string strMsg, string strStack, LogType eType) => logMessageReceived?.Invoke(strMsg, strStack, eType);

        internal static void Reset()
        {
            s_strData = null;
            logMessageReceived = null;
            isPlaying = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_map;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Map
        {
            get
            {
                if (s_map != null) return s_map;
                s_map = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var map = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(FilePath));
                    foreach (var kv in map)
                    {
                        foreach (var e in kv.Value)
                            s_map[e.Key] = kv.Key == "int" ? e.Value.GetInt32() : kv.Key == "float" ? e.Value.GetSingle() : e.Value.GetString();
                    }
                }
                return s_map;
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Map.TryGetValue(key, out object o) && o is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Map.TryGetValue(key, out object o) && o is int n ? n : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Map.TryGetValue(key, out object o) && o is float f ? f : defaultValue;
        public static bool HasKey(string key) => Map.ContainsKey(key);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Map.Remove(key);
            Save();
        }

        static void Set(string key, object value)
        {
            Map[key] = value;
            Save();
        }

        public static void Save()
        {
            var map = new Dictionary<string, Dictionary<string, object>> { ["string"] = new(), ["int"] = new(), ["float"] = new() };
            foreach (var kv in Map)
                map[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(map));
        }

        internal static void Reset() => s_map = null;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>Blank placeholder image (art is not shipped); its name is the asset path or sprite name.</summary>
    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class AudioClip : Object { }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) => Resources.Blank<Sprite>(name);
    }
}

namespace UnityEngine.Playables
{
    /// <summary>Only here so that `using UnityEngine.Playables;` resolves.</summary>
    public enum PlayState { Paused, Playing }
}
