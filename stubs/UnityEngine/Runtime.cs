// Stand-in for the Unity engine: the player loop. Keeps the live objects, calls the scripts'
// messages by name as Unity does (private ones too), runs coroutines, destroys objects and loads
// placeholder scenes at the end of a frame. One frame is a fixed step of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        /// <summary>Game time of one frame before timeScale.</summary>
        public const float FrameStep = 1f / 30f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static string _pendingScene;
        static AsyncOperation _pendingOperation;

        /// <summary>The name of the placeholder scene last loaded.</summary>
        public static string SceneName { get; private set; }

        /// <summary>Raised after each frame, for hosts that watch the game.</summary>
        public static event Action FrameEnded;

        internal static IEnumerable<GameObject> LiveObjects() { return _objects.Where(g => !g.destroyed).ToArray(); }

        internal static void Register(GameObject go) { _objects.Add(go); }

        /// <summary>Drops every object and pending work, as a new start of the player does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects) go.destroyed = true;
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _toDestroy.Clear();
            _pendingScene = null;
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            GUILayout.Reset();
            Application.ResetQuit();
        }

        /// <summary>Loads a placeholder scene now: the objects are built, then woken in file order.</summary>
        public static void LoadScene(string sceneName)
        {
            string file = Resources.Root + "/../Scenes/" + sceneName + ".scene";
            if (!System.IO.File.Exists(file))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it has no placeholder.");
                return;
            }
            foreach (GameObject root in _objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keptOnLoad).ToArray())
                DestroyNow(root);
            _objects.RemoveAll(g => g.destroyed);
            SceneName = sceneName;
            List<GameObject> built = Placeholder.Load(file);
            Time.LevelLoaded();
            MakeLive(built);
        }

        /// <summary>Turns freshly built objects into live ones and wakes the active roots in order.</summary>
        internal static void MakeLive(List<GameObject> built)
        {
            foreach (GameObject go in built)
            {
                go.isAsset = false;
                Register(go);
            }
            foreach (GameObject go in built)
            {
                Transform p = go.transform.parent;
                bool isRoot = p == null || !built.Contains(p.gameObject);
                if (isRoot && go.activeInHierarchy) ActivationChanged(go, true);
            }
        }

        internal static void RequestScene(string sceneName, AsyncOperation operation)
        {
            // A second request made before the frame ends replaces the first. No load mode reaches
            // this point, so LoadSceneMode.Additive still destroys the current roots, unlike
            // Unity, where an additive load keeps the open scene.
            _pendingScene = sceneName;
            _pendingOperation = operation;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, clips, OnGUI, then the end of the frame.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
            // This stub sends no FixedUpdate or LateUpdate message. Unity calls LateUpdate after
            // every Update, and FixedUpdate on its own fixed-time schedule.
            foreach (Behaviour b in _behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            StepCoroutines();
            foreach (Behaviour b in _behaviours.ToArray())
                if (b.isActiveAndEnabled && b is IFrameTicked ticked) ticked.Tick(Time.deltaTime);
            GUILayout.BeginFrame();
            foreach (Behaviour b in _behaviours.ToArray())
                if (b.isActiveAndEnabled) Send(b, "OnGUI");
            GUILayout.EndFrame();
            EndFrame();
            if (FrameEnded != null)
                foreach (Action watcher in FrameEnded.GetInvocationList())
                {
                    try { watcher(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }

        static void EndFrame()
        {
            foreach (Object o in _toDestroy.ToArray()) DestroyNow(o);
            _toDestroy.Clear();
            _objects.RemoveAll(g => g.destroyed);
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                AsyncOperation op = _pendingOperation;
                _pendingScene = null;
                LoadScene(scene);
                op.isDone = SceneName == scene;
            }
        }

        /// <summary>Runs frames until this much game time has passed (at least one frame).</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        /// <summary>Sends a message to every live, active script, as Unity does for application events.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in _behaviours.ToArray())
                if (b.isActiveAndEnabled) Send(b, message, args);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (GameObject g in go.transform.SelfAndDescendants().ToArray())
                {
                    foreach (Component c in g.components)
                    {
                        if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                        Forget(c);
                    }
                    g.destroyed = true;
                }
                go.transform.SetParent(null, true);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.isActiveAndEnabled && b.awoken) Send(b, "OnDisable");
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) _behaviours.Remove(b);
            foreach (Coroutine co in _coroutines) if (co.owner == c) co.finished = true;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b)) return;
            _behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        /// <summary>Wakes or disables the scripts of an object that became active or inactive in the hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in go.transform.SelfAndDescendants().ToArray())
            {
                if (g != go && !g.activeSelf) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b)) continue;
                    if (!_behaviours.Contains(b)) _behaviours.Add(b);
                    if (active) Wake(b);
                    else if (b.enabled && b.awoken) Send(b, "OnDisable");
                }
            }
        }

        /// <summary>Calls a script's message by name if it declares one; an exception is logged and the frame goes on.</summary>
        public static object Send(Behaviour target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= argCount);
            _methods[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.finished) _coroutines.Add(co);
            return co;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                // Here a coroutine is only paused while its owner is disabled or inactive, and it
                // resumes when the owner comes back. In Unity, disabling the script leaves its
                // coroutines running, and deactivating its object stops them for good.
                if (co.finished || !co.owner.isActiveAndEnabled) continue;
                // Only a WaitForSeconds or an unfinished WWW holds a coroutine back. Any other
                // yielded value, a Coroutine included, resumes it next frame, whereas Unity waits
                // for a yielded Coroutine to finish.
                if (co.waitFor is WaitForSeconds && Time.time < co.resumeAt) continue;
                if (co.waitFor is WWW www && !www.isDone) continue;
                Advance(co);
            }
            _coroutines.RemoveAll(c => c.finished);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.finished = true; return; }
            co.waitFor = co.routine.Current;
            if (co.waitFor is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }
    }

    /// <summary>Engine components that move on with game time each frame (clips, sounds).</summary>
    internal interface IFrameTicked
    {
        void Tick(float deltaTime);
    }
}
