// Stand-in of the Unity engine's screen (the renderer is not rebuilt) and of the user's hands:
// Show() prints the active objects that carry a text, input field, button, toggle, slider or image, one
// line each; Execute() runs the typed commands: click PATH, type PATH TEXT, key NAME, wait SECONDS,
// show, quit. PATH is an object's name, or its path from a scene root where names repeat.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>The lines of the screen: each active object with something to see or use.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var go in UnityEngine.SceneManagement.SceneManager.AllLiveObjects().Where(g => g.activeInHierarchy))
            {
                var parts = new List<string>();
                string text = null;
                foreach (var c in go._components)
                {
                    switch (c)
                    {
                        case InputField f: parts.Add("InputField"); text = f.text; break;
                        case Button b: parts.Add(b.interactable ? "Button" : "Button(disabled)"); break;
                        case Toggle t: parts.Add(t.isOn ? "Toggle(on)" : "Toggle(off)"); break;
                        case Slider s: parts.Add("Slider=" + s.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                        case Text t: parts.Add("Text"); text = t.text; break;
                        case TMP_Text t: parts.Add("Text"); text = t.text; break;
                        case Image i: parts.Add("Image:" + (i.sprite != null ? i.sprite.name : "none")); break;
                        case ScrollRect r when r.content != null: parts.Add("ScrollRect content x=" + r.content.anchoredPosition.x.ToString("0", CultureInfo.InvariantCulture)); break;
                    }
                }
                if (parts.Count == 0) continue;
                sb.Append(go.transform.GetPath()).Append("  [").Append(string.Join(", ", parts)).Append(']');
                if (text != null) sb.Append("  \"").Append(text.Replace("\n", "\\n")).Append('"');
                sb.Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>The active object a typed PATH names, preferring one that has the component wanted;
        /// "PATH[n]" takes the n-th (from 1, in screen order) where the path names several.</summary>
        public static GameObject FindPath(string path, Type wanted = null)
        {
            var nth = System.Text.RegularExpressions.Regex.Match(path, @"^(.*)\[(\d+)\]$");
            if (nth.Success) path = nth.Groups[1].Value;
            var all = UnityEngine.SceneManagement.SceneManager.AllLiveObjects().Where(g => g.activeInHierarchy).ToList();
            var exact = all.Where(g => g.transform.GetPath() == path).ToList();
            var found = exact.Count > 0 ? exact
                : all.Where(g => g.name == path || g.transform.GetPath().EndsWith("/" + path)).ToList();
            if (nth.Success)
            {
                int n = int.Parse(nth.Groups[2].Value);
                if (n < 1 || n > found.Count) throw new ArgumentException("'" + path + "' names " + found.Count + " objects");
                return found[n - 1];
            }
            if (found.Count > 1 && wanted != null)
            {
                var withComp = found.Where(g => g.GetComponent(wanted) != null).ToList();
                if (withComp.Count > 0) found = withComp;
            }
            if (found.Count == 0) throw new ArgumentException("no active object named '" + path + "'");
            if (found.Count > 1) throw new ArgumentException("'" + path + "' names several objects: " + string.Join(", ", found.Select(g => g.transform.GetPath())) + " (PATH[n] takes the n-th)");
            return found[0];
        }

        /// <summary>Clicks the object: its Button, Toggle, EventTrigger or pointer-click handler. An active
        /// child drawn over it that takes clicks itself (the last in drawing order) takes the click instead.</summary>
        public static void Click(string path)
        {
            var go = FindPath(path, typeof(Selectable));
            go = Drawn(go.transform).LastOrDefault(g => g != go && TakesClicks(g)) ?? go;
            var b = go.GetComponent<Button>();
            if (b != null)
            {
                if (!b.interactable || !b.enabled) throw new InvalidOperationException("'" + path + "' is not interactable");
                b.onClick.Invoke();
                return;
            }
            var t = go.GetComponent<Toggle>();
            if (t != null) { if (t.interactable) t.isOn = !t.isOn; return; }
            var handlers = go._components.OfType<IPointerClickHandler>().ToList();
            var trig = go.GetComponent<EventTrigger>();
            if (trig == null && handlers.Count == 0) throw new InvalidOperationException("'" + path + "' has nothing to click");
            trig?.OnPointerClick(new PointerEventData());
            foreach (var h in handlers) h.OnPointerClick(new PointerEventData());
        }

        static bool TakesClicks(GameObject g) => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null || g.GetComponent<EventTrigger>() != null || g._components.OfType<IPointerClickHandler>().Any();

        /// <summary>The object and its active descendants in drawing order (each after its parent).</summary>
        static IEnumerable<GameObject> Drawn(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform c in t)
                if (c.gameObject.activeSelf)
                    foreach (var g in Drawn(c)) yield return g;
        }

        /// <summary>Types text into the input field, as a user would, and ends the edit.</summary>
        public static void Type(string path, string text)
        {
            var f = FindPath(path, typeof(InputField)).GetComponent<InputField>() ?? throw new InvalidOperationException("'" + path + "' is not an input field");
            f.focused = true;
            f.text = text;
            f.focused = false;
            f.onEndEdit.Invoke(f.text);
        }

        /// <summary>Runs one typed command; frames run after it (virtual time). False after quit.</summary>
        public static bool Execute(string line, TextWriter output = null)
        {
            output ??= Console.Out;
            line = line.Trim();
            if (line.StartsWith("wait "))
            {
                if (float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) Wait(s);
                else output.WriteLine("! wait takes seconds");
            }
            else if (Do(line, output)) Frame();
            return !QuitRequested;
        }

        /// <summary>Does one command other than wait; true when it acted on the scene.</summary>
        static bool Do(string line, TextWriter output)
        {
            if (line.Length == 0 || line.StartsWith("#")) return false;
            var sp = line.IndexOf(' ');
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "click": Click(rest); return true;
                    case "type": { var (p, t) = SplitPathAndText(rest); Type(p, t); return true; }
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); return true;
                    case "show": output.Write(Show()); output.WriteLine("--"); return false;
                    case "quit": Application.Quit(); return false;
                    default: output.WriteLine("unknown command: " + cmd + " (click PATH, type PATH TEXT, key NAME, wait SECONDS, show, quit)"); return false;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException || e is OverflowException)
            {
                output.WriteLine("! " + e.Message);
                return false;
            }
            finally { output.Flush(); }
        }

        /// <summary>"PATH TEXT": PATH may be quoted when it holds spaces.</summary>
        static (string, string) SplitPathAndText(string s)
        {
            if (s.StartsWith("\""))
            {
                var end = s.IndexOf('"', 1);
                return (s.Substring(1, end - 1), s.Substring(end + 1).TrimStart());
            }
            var sp = s.IndexOf(' ');
            return sp < 0 ? (s, "") : (s.Substring(0, sp), s.Substring(sp + 1));
        }

        /// <summary>The interactive host's loop: frames in real time, commands read from the input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var queue = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string l;
                while ((l = input.ReadLine()) != null) queue.Add(l);
                queue.Add("quit");
            }) { IsBackground = true };
            reader.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0, resumeAt = 0;
            while (!QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                float dt = (float)Math.Min(now - last, 0.25);
                last = now;
                Frame(dt, false);
                while (now >= resumeAt && !QuitRequested && queue.TryTake(out var line))
                {
                    var t = line.Trim();
                    if (t.StartsWith("wait "))
                    {
                        if (float.TryParse(t.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) resumeAt = now + s;
                        break;
                    }
                    if (Do(t, output)) break; // a frame runs between two commands that act
                }
                Thread.Sleep(Math.Max(0, (int)((1.0 / 30 - (clock.Elapsed.TotalSeconds - now)) * 1000)));
            }
        }
    }
}
