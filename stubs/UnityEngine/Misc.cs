// Stand-in for the Unity engine: OnGUI layout, WWW, the async operation and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
    }

    /// <summary>
    /// What OnGUI draws in a frame is kept for the host's screen; a click on a drawn button's label
    /// makes that Button call return true once.
    /// </summary>
    public static class GUILayout
    {
        static readonly List<string> _drawing = new List<string>();
        static readonly HashSet<string> _clicked = new HashSet<string>();

        /// <summary>The labels and buttons drawn in the last frame.</summary>
        public static IReadOnlyList<string> Drawn { get; private set; } = new string[0];

        public static void Label(string text, params object[] options) { _drawing.Add(text); }

        public static bool Button(string text, params object[] options)
        {
            _drawing.Add("[" + text + "]");
            return _clicked.Remove(text);
        }

        /// <summary>The host clicks a drawn button; true when a button with that label was drawn.</summary>
        public static bool Click(string label)
        {
            foreach (string d in Drawn)
                if (d == "[" + label + "]") { _clicked.Add(label); return true; }
            return false;
        }

        internal static void BeginFrame() { _drawing.Clear(); }

        internal static void EndFrame()
        {
            Drawn = _drawing.ToArray();
            _clicked.Clear();
        }

        internal static void Reset() { _drawing.Clear(); _clicked.Clear(); Drawn = new string[0]; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>Loads a file:// address from this machine; anything else fails (no network here).</summary>
    public class WWW : IDisposable
    {
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "file not found: " + path;
            }
            else error = "no network";
            isDone = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public void Dispose() { }
    }

    /// <summary>This machine is no Android device: the bridge takes the calls and records them.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call that reached the bridge, as "Class.method(args)".</summary>
        public static readonly List<string> Calls = new List<string>();
        public string ClassName { get; private set; }

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(ClassName + "." + methodName);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(ClassName + "." + fieldName);
            return default(T);
        }

        void Record(string methodName, object[] args) { Calls.Add(ClassName + "." + methodName + "(" + string.Join(", ", args) + ")"); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
