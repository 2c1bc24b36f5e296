// Stand-in for the game engine (UnityEngine): its values, components, services and inspector attributes
// that the game's scripts use. Each change a player would see or hear is printed as a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator *(float k, Vector3 a) => a * k;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color LerpUnclamped(Color from, Color to, float t) =>
            new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between its keys.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] m_keys;
        public AnimationCurve(params Keyframe[] keys) { m_keys = keys; }

        public float Evaluate(float time)
        {
            int i = 1;
            while (i < m_keys.Length - 1 && m_keys[i].time < time)
                i++;
            var from = m_keys[i - 1];
            var to = m_keys[i];
            return from.value + (to.value - from.value) * Math.Clamp((time - from.time) / (to.time - from.time), 0, 1);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second in this stub, while Unity gives the real length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => (float)EngineHost.s_time;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The header text is dropped here, whereas Unity shows it above the following field in the
    /// inspector.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A fixed 9:16 start value in this stub, while Unity computes the aspect from the screen
        /// or render target.
        /// </summary>
        public float aspect = 9f / 16;
        /// <summary>
        /// This stub returns the camera of the first object that has one, while Unity returns the
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => EngineHost.s_objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class ParticleSystem : Component
    {
        public void Play() => EngineHost.Print(name + " plays");
        public void Emit(int count) => EngineHost.Print(name + " emits " + count);
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the animation event that a trigger's clip calls, and after how long.</summary>
        public readonly Dictionary<string, (float, Action)> Events = new Dictionary<string, (float, Action)>();

        public void SetTrigger(string trigger)
        {
            EngineHost.Print(name + " animator trigger " + trigger);
            if (enabled && Events.TryGetValue(trigger, out var clipEvent))
                EngineHost.After(clipEvent.Item1, () => { if (enabled) clipEvent.Item2(); });
        }

        public void SetBool(string parameter, bool value) => EngineHost.Print(name + " animator " + parameter + " = " + value);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print(message?.ToString());
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>The player of this OS; a test may set another.</summary>
        public static RuntimePlatform platform = OwnPlatform;
        /// <summary>True; a test may set false, as in the editor outside play mode.</summary>
        public static bool isPlaying = true;
        internal static RuntimePlatform OwnPlatform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// This stub only prints the address, while Unity opens it in the browser or the store app.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("open URL " + url);
    }

    /// <summary>Kept in a file beside the program, so that progress stays between runs.</summary>
    public static class PlayerPrefs
    {
        static readonly string s_path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values => s_values ??= File.Exists(s_path)
            ? File.ReadAllLines(s_path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            EngineHost.Print("PlayerPrefs " + key + " = " + value);
            // This stub writes the file on every set, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        static void Write() => File.WriteAllLines(s_path, Values.Select(p => p.Key + "\t" + p.Value));
    }

    /// <summary>Loads from the Resources folder copied beside the program; nothing there gives null.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = Path.GetDirectoryName(full);
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : new Sprite { name = path };
            return asset as T;
        }
    }

    /// <summary>The leaderboards: the best score reported to each board.</summary>
    public static class Social
    {
        public static readonly Dictionary<string, long> Boards = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Boards[board] = Math.Max(score, Boards.TryGetValue(board, out var best) ? best : long.MinValue);
            EngineHost.Print("leaderboard " + board + " reported " + score + ", best " + Boards[board]);
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI() => EngineHost.Print("leaderboards: " + string.Join(", ", Boards.Select(b => b.Key + " " + b.Value)));
    }
}

namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null) =>
            EngineHost.Print("analytics " + customEventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction m_calls;
        public void AddListener(UnityAction call) => m_calls += call;
        public void Invoke() => m_calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        string m_text = "";

        public string text
        {
            get => m_text;
            set
            {
                m_text = value;
                EngineHost.Print(name + " text \"" + value + "\"");
            }
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
