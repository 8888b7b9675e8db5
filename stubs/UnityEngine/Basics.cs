// Stand-in for the game engine (Unity): values, time, keys, the console and the application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        /// <summary>
        /// When min is above max both overloads return max, while Unity's Clamp returns min for any
        /// value below min: Clamp(5, 10, 0) is 0 here and 10 in Unity.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The numbers behind these names differ from Unity's KeyCode, where Tab is 9, so only the
    /// names match Unity's.
    /// </summary>
    public enum KeyCode
    {
        None, Tab, Return, Escape, Space, LeftArrow, RightArrow, LeftShift, RightShift, M,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7,
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

        internal static void Set(IEnumerable<KeyCode> keysDown, IEnumerable<KeyCode> keysHeld)
        {
            down = new HashSet<KeyCode>(keysDown ?? new KeyCode[0]);
            held = new HashSet<KeyCode>(keysHeld ?? new KeyCode[0]);
            held.UnionWith(down);
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public enum FullScreenMode { FullScreenWindow, Windowed }

    public static class Screen
    {
        public static FullScreenMode fullScreenMode { get; set; }
    }

    public static class Debug
    {
        /// <summary>Off by default in tests; the host turns the log on.</summary>
        public static bool Enabled = true;
        public static void Log(object message) { if (Enabled) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (Enabled) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (Enabled) Console.Error.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>Set when Quit is called; the host ends then.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Assets/ in the current folder, or the folder that UNITY_DATA_PATH names.</summary>
        public static string dataPath =>
            Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static void Quit() => quitRequested = true;
    }
}
