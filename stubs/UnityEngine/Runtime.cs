// Stand-in for UnityEngine's Time, Input, KeyCode, Debug, Application, Screen, Cursor, Resources,
// TextAsset and AsyncOperation. The host sets the input; Debug prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime => FrameTime * timeScale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time += deltaTime; }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
    }

    public enum KeyCode { A, C, H, M, T, Escape, RightArrow }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, string[]> bindings = new Dictionary<string, string[]>();

        /// <summary>The host's side: a button or key goes down, goes up, an axis takes a value.</summary>
        public static void Press(string name) { if (held.Add(name)) down.Add(name); }
        public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>The host's side: the input settings' bindings, as Unity's Input Manager holds them; the axis also reads those inputs.</summary>
        public static void Bind(string axis, params string[] inputs) => bindings[axis] = inputs;
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void ResetAll() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); }

        public static bool anyKey => held.Count > 0;
        /// <summary>A virtual input is an axis and a button at once: a held button reads as 1 where no axis value is set.</summary>
        static float Read(string name) => axes.TryGetValue(name, out float v) && v != 0 ? v : held.Contains(name) ? 1 : 0;
        /// <summary>An axis with bindings adds what they read, clamped to -1..1.</summary>
        public static float GetAxis(string name) => bindings.TryGetValue(name, out string[] bound) ? Mathf.Clamp(Read(name) + bound.Sum(Read), -1, 1) : Read(name);
        public static float GetAxisRaw(string name) { float v = GetAxis(name); return v > 0 ? 1 : v < 0 ? -1 : 0; }
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
    }

    public enum LogType { Error, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the log goes; the host prints it.</summary>
        public static Action<LogType, string> Output = (type, text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        public static void Log(object message) => Output(LogType.Log, message?.ToString() ?? "Null");
        public static void LogError(object message) => Output(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception e) => Output(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Application
    {
        public static void Quit() { UnityPlayer.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { texture = tex; }
    }

    public enum CursorMode { Auto }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>A registered prefab, else a file under the output's Resources folder, else null.</summary>
        public static Object Load(string path)
        {
            GameObject prefab = UnityPlayer.Prefab(path);
            if (prefab != null) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".json" || ext == ".txt") return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return new AudioClip { name = Path.GetFileName(path) };
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
