/*
 * Drives a built scene from typed commands and reports what changes. Open resets the host, hooks
 * its output, instantiate and destroy events, registers the scenes and loads one. Run parses each
 * line into a wait, key, mouse, pause, show or pointer action, and every simulated frame goes
 * through Step, which prints Text contents once they have settled. Find resolves the object names
 * and paths those commands use. Dispose unhooks the handlers that Open added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    // Plays the part of Unity's player: opens a scene, turns typed commands into input and prints
    // what happens, each line after the game time.
    public class Player : IDisposable
    {
        /// <summary>
        /// The invariant culture makes "0.5" parse, and the game time print, with a dot whatever
        /// the machine's locale.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        readonly Action<string> write;
        /// <summary>
        /// seen holds each Text's content from the previous step and shown holds what was last
        /// printed for it, so a text is printed once it has held still for a whole step, not on
        /// every frame while it changes.
        /// </summary>
        readonly Dictionary<Text, string> seen = new Dictionary<Text, string>();
        readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
        /// <summary>
        /// Kept between commands so that "mouse x y move" keeps the button state of the last down
        /// or up.
        /// </summary>
        bool mousePressed;

        public Player(Action<string> write)
        {
            this.write = write;
        }

        public void Open(string scene)
        {
            Host.Reset();
            // The handlers are hooked before LoadScene, so popups instantiated while the scene
            // builds are already reported.
            Host.Output += OnOutput;
            Host.Instantiated += OnInstantiated;
            Host.Destroying += OnDestroying;
            Scenes.Register();
            Host.LoadScene(scene);
        }

        public void Dispose()
        {
            Host.Output -= OnOutput;
            Host.Instantiated -= OnInstantiated;
            Host.Destroying -= OnDestroying;
        }

        void OnOutput(string line)
        {
            // For example, a time of 1.5 and the line "popup X opened" give "[1.50] popup X
            // opened".
            write(string.Format(inv, "[{0:F2}] {1}", Time.time, line));
        }

        static void OnInstantiated(GameObject go)
        {
            // Unity appends "(Clone)" to instantiated copies, so it is removed to print the
            // prefab's name.
            if (go.GetComponent<BasePopUp>() != null)
                Host.Print("popup " + go.name.Replace("(Clone)", "") + " opened");
        }

        static void OnDestroying(GameObject go)
        {
            if (go.GetComponent<BasePopUp>() != null)
                Host.Print("popup " + go.name.Replace("(Clone)", "") + " closed");
        }

        public void RunAll(string commands)
        {
            foreach (var line in commands.Split('\n'))
                Run(line);
        }

        public void Run(string line)
        {
            // Runs of spaces collapse. Blank lines and lines starting with # are skipped without a
            // message.
            var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
                return;
            try
            {
                switch (a[0])
                {
                    case "wait": Wait(Num(a[1])); return;
                    // "key Space down" presses the key; any other third word releases it.
                    case "key": Host.SetKey(Enum.Parse<KeyCode>(a[1]), a[2] == "down"); Step(); return;
                    case "mouse":
                        // "down" presses, "move" keeps the previous state, and any other word
                        // releases.
                        mousePressed = a[3] == "move" ? mousePressed : a[3] == "down";
                        Host.SetMouse(new Vector3(Num(a[1]), Num(a[2]), 0), mousePressed);
                        Step();
                        return;
                    // Pausing or resuming runs no step.
                    case "pause": case "resume": Host.Pause(a[0] == "pause"); return;
                    case "show": Show(Find(a[1])); return;
                    case "drag": case "click": case "down": case "up": Pointer(a, string.Join(" ", a)); return;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
            }
            // Reached for an unknown verb, and through the catch for missing arguments, unparsable
            // numbers or an unknown KeyCode name, since each handled case returns inside the try.
            Host.Print("bad command: " + line.Trim());
        }

        public void Wait(float seconds)
        {
            // Seconds are rounded to whole steps with round-half-to-even: if StepSeconds were
            // 0.02, "wait 0.05" gives 2.5, which rounds to 2 steps. A wait under half a step runs
            // no step.
            for (int i = (int)Math.Round(seconds / Host.StepSeconds); i > 0; i--)
                Step();
        }

        void Step()
        {
            Host.Step();
            // Texts the lookup no longer returns are forgotten in both maps, so if they come back
            // their text is printed again.
            var active = Object.FindObjectsOfType<Text>();
            foreach (var t in seen.Keys.Except(active).ToList())
            {
                seen.Remove(t);
                shown.Remove(t);
            }
            foreach (var t in active)
            {
                seen.TryGetValue(t, out var before);
                shown.TryGetValue(t, out var printed);
                // Example: a text goes from "A" to "AB". On that step before is "A", so nothing
                // prints. On the next step it is still "AB", so it prints once, and later steps
                // skip it because shown matches. Whitespace-only text never prints.
                if (t.text == before && t.text != printed && !string.IsNullOrWhiteSpace(t.text))
                {
                    shown[t] = t.text;
                    Host.Print("text " + t.name + ": " + t.text);
                }
                seen[t] = t.text;
            }
        }

        static float Num(string s)
        {
            return float.Parse(s, inv);
        }

        // A path from a root object ("Canvas/FirstBar/Tool1"), or a name: the first active match, then any.
        public static GameObject Find(string name)
        {
            // For "Canvas/FirstBar/Tool1" every object named Canvas is tried with
            // Transform.Find("FirstBar/Tool1"). A plain name matches any object with that name.
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            var hits = All().Where(t => t.name == first)
                .Select(t => slash < 0 ? t : t.Find(name.Substring(slash + 1))).Where(t => t != null).ToList();
            var hit = hits.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? hits.FirstOrDefault();
            if (hit == null)
                Host.Print("no object " + name);
            return hit == null ? null : hit.gameObject;
        }

        static IEnumerable<Transform> All()
        {
            // Roots of the active objects; the walk takes in their inactive children too.
            var stack = new Stack<Transform>(Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t;
                for (int i = t.childCount - 1; i >= 0; i--)
                    stack.Push(t.GetChild(i));
            }
        }

        void Pointer(string[] a, string cmd)
        {
            var go = Find(a[1]);
            // "drag Source Target [seconds]"; the other verbs act on a single object.
            var to = a[0] == "drag" ? Find(a[2]) : go;
            if (go == null || to == null)
                return;
            // An object whose name starts with BlockLayer, wherever it sits, stops every pointer
            // command.
            if (Object.FindObjectsOfType<Transform>().Any(t => t.name.StartsWith("BlockLayer")))
            {
                Host.Print("blocked " + cmd);
                return;
            }
            var graphics = go.GetComponents<Graphic>();
            // An object without Graphics counts as hit. One with Graphics needs at least one that
            // is enabled and a raycast target.
            if (!go.activeInHierarchy || graphics.Length > 0 && !graphics.Any(g => g.enabled && g.raycastTarget))
            {
                Host.Print("missed " + cmd);
                return;
            }
            Vector3 start = go.transform.position;
            // The object's world position stands as the pointer's screen position.
            var e = new PointerEventData { position = start, pressPosition = start, pointerPress = go };
            switch (a[0])
            {
                case "down": Send<IPointerDownHandler>(go, h => h.OnPointerDown(e)); break;
                case "up": Send<IPointerUpHandler>(go, h => h.OnPointerUp(e)); break;
                case "click":
                    Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
                    // One step between down and up lets the handlers see a frame pass during the
                    // press.
                    Step();
                    Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
                    Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
                    break;
                case "drag":
                    var drag = go.GetComponent<UGUIDrag>();
                    // The drag is offset so that the tool's trigger point lands on the target.
                    // Start (0,0), Tip at (0,-0.5) and target at (3,2) give position (3,2.5),
                    // which puts the Tip on (3,2).
                    Vector3 trigger = drag != null && drag.triggerPos != null ? drag.triggerPos.transform.position : start;
                    Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
                    e.position = start + (to.transform.position - trigger);
                    e.delta = e.position - (Vector2)start;
                    Send<IDragHandler>(go, h => h.OnDrag(e));
                    // The pointer is held on the target for the given seconds, one step by
                    // default, before the drag ends.
                    Wait(a.Length > 3 ? Num(a[3]) : Host.StepSeconds);
                    Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
                    break;
            }
        }

        // As Unity's event system does: the handlers on the object, else on its nearest parent that has
        // one; an exception in a handler is logged and play goes on.
        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                // Only enabled MonoBehaviours are asked, and the climb stops at the first object
                // that has any handler of T.
                var handlers = t.GetComponents<MonoBehaviour>().Where(c => c.enabled).OfType<T>().ToList();
                foreach (var h in handlers)
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Host.Errors.Add(e);
                        Host.Print("log " + e.GetType().Name + ": " + e.Message);
                    }
                }
                if (handlers.Count > 0)
                    return;
            }
        }

        static void Show(GameObject go)
        {
            if (go == null)
                return;
            var t = go.transform;
            // Prints the name, active state, world position and local scale, then one "| Type
            // detail" part for each component that has something to report.
            var parts = new List<string> { go.name + ":", go.activeInHierarchy ? "active" : "inactive", "at", t.position.ToString(), "scale", t.localScale.ToString() };
            foreach (var c in go.GetComponents<Component>())
            {
                // The first matching case wins, so a listed type such as a disabled Image still
                // reports its state. The "disabled" case covers only the other behaviours, and
                // components matching no case are left out.
                string what = c switch
                {
                    SpriteRenderer r => (r.sprite != null ? r.sprite.name : "none") + " " + r.color + (r.material != null ? " material " + r.material : ""),
                    Image i => (i.sprite != null ? i.sprite.name : "none") + " " + i.color,
                    Text x => "\"" + x.text + "\"",
                    Toggle g => g.isOn ? "on" : "off",
                    Bone2D.Slot s => "display " + s.displayIndex,
                    DisplaySpriteFrames f => "display " + f.displayIndex,
                    DisplayGameObjects d => "display " + d.displayIndex,
                    Animator m => "state " + m.CurrentState,
                    ParticleSystem p => p.isPlaying ? "playing" : "stopped",
                    AudioSource a => a.clip?.name + (a.isPlaying ? " playing" : " stopped"),
                    // what its material shows: its own texture or one copied onto it
                    RenderTexturePainter w when ((w.canvasMat?.mainTexture as RenderTexture) ?? w.renderTexture).pixels.Where(c => c.a > 0).ToList() is var px
                        => "painted " + px.Count + " px in " + px.Distinct().Count() + " colours",
                    Spine.Unity.SkeletonAnimation k => "animation " + k.state.GetCurrent(0)?.Animation.Name,
                    Behaviour b when !b.enabled => "disabled",
                    _ => null
                };
                if (what != null)
                    parts.Add("| " + c.GetType().Name + " " + what);
            }
            Host.Print("show " + string.Join(" ", parts));
        }
    }
}
