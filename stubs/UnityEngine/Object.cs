// Stand-in for Unity's UnityEngine object model (not the engine itself): Object, GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        // Unity's rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Host.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original, null, false, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Host.Clone(original, parent, true, false); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return Host.Clone(original, parent, true, instantiateInWorldSpace); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset, keep;
        internal bool active = true;

        /// <summary>
        /// Any string is accepted here, whereas Unity's tag setter throws a UnityException for a
        /// tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Host.assetDepth > 0;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.objects.Add(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            RefreshTree();
        }

        // Brings Awake/OnEnable/OnDisable of the whole subtree in line with its active state.
        internal void RefreshTree()
        {
            foreach (var c in components.ToArray()) c.Refresh();
            foreach (var child in transform.children.ToArray()) child.gameObject.RefreshTree();
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// Only a RequireComponent naming RectTransform as its first type is acted on here; Unity
        /// adds every component named by any RequireComponent on the type.
        /// </summary>
        public Component AddComponent(Type type)
        {
            // UI components require a RectTransform, as in Unity.
            if (!(transform is RectTransform) && type.GetCustomAttributes(typeof(RequireComponent), true)
                .Cast<RequireComponent>().Any(r => r.m_Type0 == typeof(RectTransform)))
            {
                var old = transform;
                var rt = new RectTransform();
                rt.go = this;
                rt.CopyFrom(old);
                rt.parentT = old.parentT;
                if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
                rt.children = old.children;
                foreach (var ch in rt.children) ch.parentT = rt;
                components[components.IndexOf(old)] = rt;
                transform = rt;
                old.destroyed = true;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool inactive)
        {
            if (inactive || activeInHierarchy) list.AddRange(components.OfType<T>());
            foreach (var ch in transform.children) ch.gameObject.Collect(list, inactive);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.components.OfType<T>());
            return list.ToArray();
        }

        // Calls the method on every MonoBehaviour of this object (Unity logs an error when none has it).
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray()) Host.Send(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            return Host.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && PathIs(g.transform, parts, name.StartsWith("/")));
        }
        static bool PathIs(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                if (t == null || t.gameObject.name != parts[i]) return false;
            return !fromRoot || t == null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, on;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }

        internal virtual bool EnabledSelf { get { return true; } }

        // Sends Awake once the object is first active, then OnEnable/OnDisable as the active/enabled state changes.
        internal void Refresh()
        {
            if (destroyed || go.isAsset || Host.deferWake > 0) return;
            bool act = go.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                if (this is MonoBehaviour m) Host.live.Add(m);
                Host.Send(this, "Awake");
                if (destroyed) return;
                act = go.activeInHierarchy;
            }
            if (!act && this is MonoBehaviour mb) mb.StopAllCoroutines();
            bool want = act && EnabledSelf;
            if (want == on || !awoken) return;
            on = want;
            Host.Send(this, want ? "OnEnable" : "OnDisable");
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; Refresh(); }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy && !go.isAsset; } }
        internal override bool EnabledSelf { get { return isEnabled; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0, Type t1 = null, Type t2 = null) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
    }
    /// <summary>
    /// These attribute stubs drop their arguments, whereas Unity's Header, Space, Tooltip and Range
    /// attributes keep them in public fields such as header, height, tooltip, min and max.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
