// Stand-in for the Unity engine (not the engine itself): math types, application paths, PlayerPrefs
// kept in a file, Resources, input, audio, animator and the other small engine services the
// game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Mathf.Deg2Rad / 2;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>Rotates around z, then x, then y, as the engine does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary>Angles in degrees from 0 to 360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1.0, 1.0));
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians)
        {
            double d = radians * Mathf.Rad2Deg % 360;
            return (float)(d < 0 ? d + 360 : d);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>1 for zero too, as in the engine.</summary>
        public static float Sign(float f) { return f >= 0 ? 1f : -1f; }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>
        /// NextDouble is below 1, so max itself is never returned, unlike Unity, whose float Range
        /// can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class Time
    {
        /// <summary>Every frame is one fixed step.</summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>Set by the host to the project's Assets folder.</summary>
        public static string dataPath { get; set; } = "";
        private static string persistentFolder = "";

        /// <summary>Set by the host; PlayerPrefs and the word database live here. It always exists.</summary>
        public static string persistentDataPath
        {
            get { return persistentFolder; }
            set { persistentFolder = value; Directory.CreateDirectory(value); }
        }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>Nothing is opened here; the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        /// <summary>Nothing ends here; the call is logged.</summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    /// <summary>Kept in a file in persistentDataPath, so a second start reads them.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static void Load()
        {
            if (loadedFrom == Application.persistentDataPath)
            {
                return;
            }
            loadedFrom = Application.persistentDataPath;
            values.Clear();
            if (File.Exists(FilePath))
            {
                foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                {
                    values[pair[0]] = pair[1];
                }
            }
        }

        static string Get(string key)
        {
            Load();
            return values.TryGetValue(key, out string v) ? v : null;
        }

        static void Set(string key, string value)
        {
            Load();
            values[key] = value;
            // Every Set rewrites the whole file at once, unlike Unity, which writes PlayerPrefs to
            // disk only on Save or on quit.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) { return Get("s:" + key) ?? ""; }
        public static void SetString(string key, string value) { Set("s:" + key, value); }
        public static float GetFloat(string key) { return float.Parse(Get("f:" + key) ?? "0", CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set("f:" + key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    public static class Resources
    {
        /// <summary>An AudioClip named after Assets/Resources/&lt;path&gt;.* when such a file exists, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            string file = Path.GetFileName(path);
            if (typeof(T) != typeof(AudioClip) || !Directory.Exists(folder) || Directory.GetFiles(folder, file + ".*").Length == 0)
            {
                return null;
            }
            return (T)(Object)new AudioClip { name = file };
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Reads a local path; it is loaded at once.</summary>
    public class WWW
    {
        public WWW(string url) { bytes = File.ReadAllBytes(url.Replace("file://", "")); }
        public byte[] bytes { get; }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Set by a host or test; keys and touches last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touches = new Touch[0];
        }
    }

    /// <summary>The identity projection: world points are screen points.</summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class AudioSource : Behaviour
    {
        private float level = 1f;
        /// <summary>What PlayOneShot played, oldest first, for a host to read.</summary>
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public float volume { get { return level; } set { level = Math.Clamp(value, 0f, 1f); } }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { playedOneShots.Add(clip); }
    }

    /// <summary>There is no controller asset: the state changes only through Play.</summary>
    public class Animator : Behaviour
    {
        private AnimatorStateInfo state;
        public void Play(string stateName, int layer, float normalizedTime) { state = new AnimatorStateInfo(stateName, normalizedTime); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
        /// <summary>
        /// This stub ignores the trigger, unlike Unity, which sets the parameter for the controller
        /// to consume.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;
        public AnimatorStateInfo(string stateName, float normalizedTime) { this.stateName = stateName; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        public bool IsName(string name) { return stateName == name; }
    }
}
