// Stand-in for the Unity engine: time, input, screen, application, console, resources and device
// facts. Input is set by the host (the stand-in player or a test).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        static float _levelLoadTime;

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame is exactly FrameStep of unscaled time. With timeScale 0.5, deltaTime is
            // 1/60 and time gains 1/60 per frame. Unity measures these values from the real time
            // between frames.
            unscaledDeltaTime = Runtime.FrameStep;
            deltaTime = Runtime.FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void LevelLoaded() { _levelLoadTime = time; }

        internal static void Reset()
        {
            timeScale = 1f; deltaTime = 0; unscaledDeltaTime = 0; time = 0; unscaledTime = 0; frameCount = 0;
            fixedDeltaTime = 0.02f; _levelLoadTime = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] _held = new bool[3], _down = new bool[3], _pressNext = new bool[3], _releaseNext = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetMouseButton(int button) { return _held[button]; }
        public static bool GetMouseButtonDown(int button) { return _down[button]; }

        /// <summary>The host presses a mouse button; it counts as down from the next frame.</summary>
        public static void PressMouse(int button) { _pressNext[button] = true; }

        /// <summary>The host releases a mouse button; it counts as up from the next frame.</summary>
        public static void ReleaseMouse(int button) { _releaseNext[button] = true; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                bool press = _pressNext[i], release = _releaseNext[i];
                _pressNext[i] = _releaseNext[i] = _down[i] = false;
                if (press && !_held[i])
                {
                    _down[i] = _held[i] = true;
                    _releaseNext[i] = release;
                }
                else if (release) _held[i] = false;
            }
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) _held[i] = _down[i] = _pressNext[i] = _releaseNext[i] = false;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 1280 by 720 here, while Unity reports the size of the actual screen
        /// or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application
    {
        /// <summary>The setting that moves the save folder.</summary>
        public const string DataPathVariable = "JALRATRA_DATA_PATH";
        internal static bool quitRequested;

        public static bool isMobilePlatform { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                // The variable is read, or else a folder under local application data is used, and
                // the folder is created on each call. Unity builds this path from the company and
                // product names and reads no such variable.
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "JALRATRA");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void ResetQuit() { quitRequested = false; }
    }

    public static class Debug
    {
        /// <summary>Where the console lines go; the host may point it elsewhere.</summary>
        public static TextWriter Output { get; set; } = Console.Error;

        public static void Log(object message) { Output.WriteLine(message); }
        public static void LogError(object message) { Output.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Output.WriteLine("Exception: " + e); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The identifier is the same on every run, whereas Unity gives a value that differs
        /// between devices.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        /// <summary>Stand-in setting: the GPU name (a test may name a "mali" device).</summary>
        public static string graphicsDeviceName { get; set; } = "Stand-in Graphics";
    }

    /// <summary>
    /// Reads src/Resources as copied beside the program. A placeholder prefab is a ".prefab" text
    /// file; blank art is an empty ".texture" or ".sprite" file; a sound is a ".clip" file holding
    /// its length in seconds. A leading "NN_" in a file name only orders LoadAll.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { _cache.Clear(); }

        public static Object Load(string path)
        {
            if (_cache.TryGetValue(path, out Object cached)) return cached;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => AssetName(f) == Path.GetFileName(path));
            Object asset = file == null ? null : LoadFile(file);
            _cache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path, Type type) { return type.IsInstanceOfType(Load(path)) ? Load(path) : null; }

        public static Object[] LoadAll(string folder, Type type)
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => Load(folder + "/" + AssetName(f))).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// This returns an operation that is already done and frees nothing, so loaded assets stay
        /// in the cache. Unity unloads the assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static string AssetName(string file) { return Regex.Replace(Path.GetFileNameWithoutExtension(file), @"^\d+_", ""); }

        static Object LoadFile(string file)
        {
            string name = AssetName(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    List<GameObject> built = Placeholder.Load(file);
                    return built.Count == 0 ? null : built[0];
                case ".clip":
                    string text = File.ReadAllText(file).Trim();
                    return new AudioClip(name, text.Length == 0 ? 1f : float.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
                case ".texture":
                    return Placeholder.Art(typeof(Texture2D), name);
                case ".sprite":
                    return Placeholder.Art(typeof(Sprite), name);
                default:
                    return null;
            }
        }
    }
}
