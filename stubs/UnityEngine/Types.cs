// Stand-in for UnityEngine's value types, enums, attributes and static services (Mathf, Debug,
// Application, Screen, Input, Time). Host settings are plain statics: Application's paths,
// platform and internetReachability, Screen's size; Input is fed by Host.PressKey/Host.Type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            return u * (2 * Vector3.Dot(u, v)) + v * (q.w * q.w - Vector3.Dot(u, u)) + Vector3.Cross(u, v) * (2 * q.w);
        }
        /// <summary>
        /// The absolute dot product is used, so a quaternion and its negation compare equal here;
        /// Unity's == compares the plain dot product with the same threshold, so q and -q are
        /// unequal there.
        /// </summary>
        public static bool operator ==(Quaternion a, Quaternion b) { return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0, 1); }
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
    }

    // The project's layer table is not here: Unity's built-in layers, and each other name gets the
    // next user layer (8..31) the first time it is asked for, as if the project defined it.
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        /// <summary>
        /// Unity returns -1 for a name the project does not define; here -1 comes only after 24 new
        /// names have filled layers 8..31, so the 25th new name gets it.
        /// </summary>
        public static int NameToLayer(string name)
        {
            lock (names)
            {
                if (!names.Contains(name) && names.Count < 32) names.Add(name);
                return names.IndexOf(name);
            }
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319 }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The limits are dropped; Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { Log(LogType.Log, message); }
        internal void Log(LogType type, object message)
        {
            if (!logEnabled) return;
            string text = message == null ? "Null" : message.ToString();
            if (Host.Echo) Console.WriteLine("[" + type + "] " + text);
            lock (Host.Logs) Host.Logs.Add(type + ": " + text);
        }
    }

    public static class Debug
    {
        public static Logger logger { get; } = new Logger();
        public static void Log(object message) { logger.Log(LogType.Log, message); }
        public static void LogWarning(object message) { logger.Log(LogType.Warning, message); }
        public static void LogError(object message) { logger.Log(LogType.Error, message); }
        public static void LogException(Exception e) { logger.Log(LogType.Exception, e); }
    }

    public static class Application
    {
        static readonly string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static string dataPath = baseDir, streamingAssetsPath = baseDir + "/StreamingAssets", persistentDataPath = baseDir + "/PersistentData";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Fixed true; in Unity this is false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Unity hands the URL to the platform to open; this stub only records it in
        /// Host.OpenedUrls and logs it.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit()
        {
            // Unity ignores Quit in the Editor, yet here, even with the default WindowsEditor
            // platform, the first call sends OnApplicationQuit through Host.SendToAll; later calls
            // return at once.
            if (Host.QuitRequested) return;
            Host.SendToAll("OnApplicationQuit");
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720, sleepTimeout = -2;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        public static string inputString = "";
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
    }

    public static class Time
    {
        /// <summary>
        /// Plain fields that no code here advances; Unity updates time, deltaTime, frameCount and
        /// the rest every frame and lets scripts set only timeScale and fixedDeltaTime among these.
        /// </summary>
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, fixedTime, timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }
}
