// Stand-in for the Unity player's host side: what a person's eyes and fingers do. The stand-in
// player reads these commands from standard input, and the tests call the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerHost
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Starts afresh on a placeholder scene (Boot unless named).</summary>
        public static void Start(string scene = "Boot")
        {
            Runtime.Reset();
            Runtime.LoadScene(scene);
        }

        /// <summary>Runs one command line; false once the player has quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            switch (a[0])
            {
                case "wait": Runtime.Wait(F(a[1])); break;
                case "click": if (!Click(Rest(line))) output.WriteLine("nothing to click: " + Rest(line)); break;
                case "slide": Slide(string.Join(" ", a.Skip(1).Take(a.Length - 2)), F(a[a.Length - 1])); break;
                case "tap":
                    if (a.Length == 3 && float.TryParse(a[1], NumberStyles.Float, Inv, out float x)) Tap(new Vector2(x, F(a[2])));
                    else if (!TapObject(Rest(line))) output.WriteLine("nothing to tap: " + Rest(line));
                    break;
                case "hold": Hold(new Vector2(F(a[1]), F(a[2])), F(a[3])); break;
                case "swipe": Swipe(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4]))); break;
                case "screen": output.Write(Screen()); break;
                case "pause": Runtime.Broadcast("OnApplicationPause", true); break;
                case "resume": Runtime.Broadcast("OnApplicationPause", false); break;
                case "quit": Quit(); return false;
                default: output.WriteLine("unknown command: " + a[0]); break;
            }
            return !Application.quitRequested;
        }

        static float F(string s) { return float.Parse(s, Inv); }

        static string Rest(string line) { string t = line.Trim(); int sp = t.IndexOf(' '); return sp < 0 ? "" : t.Substring(sp + 1).Trim(); }

        /// <summary>The active object whose path ends with the given path, first in hierarchy order.</summary>
        public static GameObject Find(string path)
        {
            string[] want = path.Trim('/').Split('/');
            foreach (GameObject root in Runtime.LiveObjects().Where(g => g.transform.parent == null))
                foreach (GameObject go in root.transform.SelfAndDescendants())
                {
                    if (!go.activeInHierarchy) continue;
                    string[] have = go.transform.Path().Split('/');
                    if (have.Length >= want.Length && have.Skip(have.Length - want.Length).SequenceEqual(want)) return go;
                }
            return null;
        }

        /// <summary>
        /// Acts on the object as a click would: its PointerDown triggers, its button if
        /// interactable, a toggle flips, OnMouseDown on its scripts; or presses an OnGUI button
        /// with that label. Then one frame runs.
        /// </summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            bool acted = go != null;
            if (go != null)
            {
                foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.Raise(EventTriggerType.PointerDown, new PointerEventData());
                Button b = go.GetComponent<Button>();
                if (b != null && b.interactable && b.enabled) b.onClick.Invoke();
                Toggle tg = go.GetComponent<Toggle>();
                if (tg != null && tg.interactable && !(tg.isOn && tg.group != null && !tg.group.allowSwitchOff)) tg.isOn = !tg.isOn;
                foreach (Behaviour s in go.GetComponents<MonoBehaviour>())
                    if (s.isActiveAndEnabled) Runtime.Send(s, "OnMouseDown");
            }
            else acted = GUILayout.Click(path);
            if (acted) Runtime.Frame();
            return acted;
        }

        public static void Slide(string path, float value)
        {
            Slider s = Find(path)?.GetComponent<Slider>() ?? throw new ArgumentException("no slider at " + path);
            if (s.interactable) s.value = value;
            Runtime.Frame();
        }

        /// <summary>Presses mouse button 0 for one frame at a screen point.</summary>
        public static void Tap(Vector2 point)
        {
            Input.mousePosition = point;
            Input.PressMouse(0);
            Runtime.Frame();
            Input.ReleaseMouse(0);
            Runtime.Frame();
        }

        /// <summary>Taps where the main camera shows the object (its collider's centre when it has one).</summary>
        public static bool TapObject(string path)
        {
            GameObject go = Find(path);
            if (go == null || Camera.main == null) return false;
            Collider c = go.GetComponentInChildren<Collider>();
            Vector3 world = c != null ? c.WorldCenter : go.transform.position;
            Tap(Camera.main.WorldToScreenPoint(world));
            return true;
        }

        public static void Hold(Vector2 point, float seconds)
        {
            Input.mousePosition = point;
            Input.PressMouse(0);
            Runtime.Wait(seconds);
            Input.ReleaseMouse(0);
            Runtime.Frame();
        }

        /// <summary>Presses at one point, moves to the other over six frames, and lets go.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Input.mousePosition = from;
            Input.PressMouse(0);
            Runtime.Frame();
            for (int i = 1; i <= 6; i++)
            {
                Input.mousePosition = from + (to - from) * (i / 6f);
                Runtime.Frame();
            }
            Input.ReleaseMouse(0);
            Runtime.Frame();
        }

        /// <summary>Sends OnApplicationQuit to the scripts, as closing the player does.</summary>
        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit");
            Application.quitRequested = true;
        }

        /// <summary>
        /// The active UI under each Canvas (its pages and popups; texts, images with their sprite,
        /// buttons, toggles, sliders), the objects with a collider that the main camera shows, with their screen
        /// points, and the OnGUI labels.
        /// </summary>
        public static string Screen()
        {
            StringWriter w = new StringWriter();
            foreach (GameObject canvas in Runtime.LiveObjects().Where(g => g.name == "Canvas" && g.activeInHierarchy))
                foreach (GameObject go in canvas.transform.SelfAndDescendants())
                {
                    if (!go.activeInHierarchy) continue;
                    List<string> parts = new List<string>();
                    Text t = go.GetComponent<Text>();
                    if (t != null && t.enabled) parts.Add("\"" + t.text.Replace("\n", "\\n") + "\"");
                    Image im = go.GetComponent<Image>();
                    if (im != null && im.enabled && im.sprite != null) parts.Add("[image " + im.sprite.name + " at " + Mathf.RoundToInt(go.transform.localPosition.x) + " " + Mathf.RoundToInt(go.transform.localPosition.y) + "]");
                    Button b = go.GetComponent<Button>();
                    if (b != null) parts.Add(b.interactable ? "[button]" : "[button, disabled]");
                    Toggle tg = go.GetComponent<Toggle>();
                    if (tg != null) parts.Add(tg.isOn ? "[toggle on]" : "[toggle off]");
                    Slider s = go.GetComponent<Slider>();
                    if (s != null) parts.Add("[slider " + s.value.ToString(Inv) + " of " + s.minValue.ToString(Inv) + ".." + s.maxValue.ToString(Inv) + "]");
                    if (parts.Count > 0 || go.transform.parent == canvas.transform) w.WriteLine((go.transform.Path() + " " + string.Join(" ", parts)).TrimEnd());
                }
            Camera cam = Camera.main;
            if (cam != null)
                foreach (GameObject root in Runtime.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                {
                    Collider c = root.GetComponentsInChildren<Collider>().FirstOrDefault(x => x.enabled);
                    if (c == null) continue;
                    Vector3 p = cam.WorldToScreenPoint(c.WorldCenter);
                    if (p.z > 0) w.WriteLine("Seen " + root.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
                }
            foreach (string d in GUILayout.Drawn) w.WriteLine("OnGUI " + d.Replace("\n", "\\n"));
            return w.ToString();
        }
    }
}
