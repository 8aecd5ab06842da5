// Stand-in for Unity's player loop, scene loading and prefab assets (not Unity API): the host steps frames here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Host
    {
        public static float StepSeconds = 1f / 30f;
        public static float DefaultClipLength = 1f;
        public static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Exceptions thrown by game code in messages, coroutines and Tick handlers (Unity logs them and goes on).
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string CurrentScene { get; private set; }

        public static event Action<string> Output;
        public static event Action<float> Tick;
        public static event Action Resetting;
        public static event Action<GameObject> Instantiated, Destroying;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<AudioSource> pendingSounds = new List<AudioSource>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int assetDepth, deferWake;
        internal static double Now;
        internal static string pendingScene;

        public static void Print(string line) { Output?.Invoke(line); }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); live.Clear(); routines.Clear(); pendingSounds.Clear(); doomed.Clear();
            scenes.Clear(); prefabs.Clear(); prefabAssets.Clear(); Resources.cache.Clear(); ClipLengths.Clear(); Errors.Clear();
            Physics2D.contacts.Clear();
            Input.Clear();
            Random.InitState(0);
            Now = 0; Time.frameCount = 0; Time.deltaTime = 0;
            CurrentScene = pendingScene = null;
            assetDepth = deferWake = 0;
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

        public static void LoadScene(string name)
        {
            foreach (var g in objects.ToArray())
                if (!g.isAsset && !g.keep && g.transform.parentT == null) DestroyNow(g);
            CurrentScene = name;
            // For an unknown name, Unity logs an error and keeps the loaded scene; in this stub
            // the old scene's root objects are already destroyed and CurrentScene already names
            // the unknown scene by the time this check runs.
            if (!scenes.TryGetValue(name, out var build))
            {
                Print("scene " + name + " is not part of this code");
                return;
            }
            // As in a loaded scene, Awake/OnEnable come once every object is built and wired.
            deferWake++;
            try { build(); }
            finally { deferWake--; }
            foreach (var g in SceneObjects().Where(o => o.transform.parentT == null).ToArray()) g.RefreshTree();
            Print("scene " + name + " loaded");
        }

        // Objects made while a prefab builder runs are assets: outside the scene, no messages.
        internal static GameObject Prefab(string path)
        {
            if (prefabAssets.TryGetValue(path, out var go)) return go;
            if (!prefabs.TryGetValue(path, out var build)) return null;
            assetDepth++;
            try { go = build(); }
            finally { assetDepth--; }
            return prefabAssets[path] = go;
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed); }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Ceiling(seconds / StepSeconds - 1e-3); i < n; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = StepSeconds;
            Now += StepSeconds;
            Input.Update();
            foreach (var s in pendingSounds.ToArray()) s.CheckStart();
            var list = live.ToArray();
            foreach (var m in list)
                if (m.on && !m.started)
                {
                    m.started = true;
                    if (Send(m, "Start") is IEnumerator r) m.StartCoroutine(r);
                }
            foreach (var m in list) if (m.on && m.started) Send(m, "Update");
            RunRoutines(false);
            foreach (var m in list) if (m.on && m.started) Send(m, "LateUpdate");
            if (Tick != null)
                foreach (Action<float> h in Tick.GetInvocationList())
                {
                    try { h(StepSeconds); }
                    catch (Exception e) { Report(e); }
                }
            // Unlike Unity, no FixedUpdate message is sent, and physics steps once per frame after
            // LateUpdate and the Tick handlers, where Unity runs physics before Update.
            Physics2D.Step(StepSeconds);
            RunRoutines(true);
            while (doomed.Count > 0)
            {
                var batch = doomed.ToArray();
                doomed.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            live.RemoveAll(m => m.destroyed);
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
                if (!c.done && !c.stopped && c.Ready(endOfFrame)) c.Advance();
            routines.RemoveAll(c => c.done || c.stopped);
        }

        public static void SetMouse(Vector3 worldPos, bool pressed) { Input.pendingMouse = worldPos; Input.pendingHeld = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { Input.pendingKeys[key] = pressed; }

        public static void Pause(bool paused)
        {
            foreach (var m in live.ToArray())
                if (!m.destroyed && m.gameObject.activeInHierarchy) Send(m, "OnApplicationPause", paused);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Print("log " + e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");
        }

        // Calls a Unity message by reflection: private and base-class methods too, most derived first.
        internal static object Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return null;
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.go.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            routines.Add(c);
            c.Advance();
            return c;
        }

        internal static void QueueDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.destroyed && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if ((o as GameObject ?? (o as Component)?.go)?.isAsset == true)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (o is GameObject g)
            {
                KillTree(g);
                g.transform.SetParentRaw(null);
            }
            else if (o is Component c)
            {
                // In Unity, destroying a Transform logs an error and leaves it in place; this stub
                // also leaves it in place but logs nothing.
                if (c is Transform) return;
                Kill(c);
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
        }

        static void KillTree(GameObject g)
        {
            Destroying?.Invoke(g);
            foreach (var c in g.components.ToArray()) Kill(c);
            foreach (var ch in g.transform.children.ToArray()) KillTree(ch.gameObject);
            objects.Remove(g);
            g.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.on)
            {
                c.on = false;
                Send(c, "OnDisable");
            }
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            c.destroyed = true;
        }

        // Instantiate: deep copy of the hierarchy, references inside it pointed at the copies.
        internal static T Clone<T>(T original, Transform parent, bool setParent, bool worldStays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            deferWake++;
            try
            {
                root = CopyTree(src, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            }
            finally { deferWake--; }
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (!setParent) t.localPosition = src.transform.position;
            else if (worldStays) t.SetParent(parent, true);
            else t.SetParentRaw(parent);
            root.RefreshTree();
            if (!root.isAsset) Instantiated?.Invoke(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = s.tag;
            g.layer = s.layer;
            g.active = s.active;
            g.transform.CopyFrom(s.transform);
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.components)
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
            foreach (var ch in s.transform.children) CopyTree(ch.gameObject, map).transform.SetParentRaw(g.transform);
            return g;
        }

        // Copies what Unity serializes: public and [SerializeField] fields of game types, all fields of the
        // stand-ins' own types (not [NonSerialized] ones, not delegates).
        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            Func<object, object> remap = v => v is Object && map.TryGetValue(v, out var c) ? c : v;
            for (var t = s.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    var v = f.GetValue(s);
                    if (v is UnityEventBase ue) v = ue.CloneWith(remap);
                    else if (v is Array a)
                    {
                        var n = (Array)a.Clone();
                        for (int i = 0; i < n.Length; i++) n.SetValue(remap(n.GetValue(i)), i);
                        v = n;
                    }
                    else if (v is IList l && v.GetType().IsGenericType)
                    {
                        var n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var x in l) n.Add(remap(x));
                        v = n;
                    }
                    else if (v != null && !(v is Object) && !(v is string) && !v.GetType().IsValueType)
                    {
                        var vt = v.GetType();
                        if (vt.Assembly == typeof(object).Assembly || !vt.IsDefined(typeof(SerializableAttribute), false)) continue;
                        var n = Activator.CreateInstance(vt, true);
                        CopyFields(v, n, map);
                        v = n;
                    }
                    else v = remap(v);
                    f.SetValue(d, v);
                }
        }
    }
}
