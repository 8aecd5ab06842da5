// Stand-in for Unity's 2D physics, reduced to axis-aligned boxes and circles (rotation ignored):
// bodies move by their velocity, beginning overlaps send OnTriggerEnter2D / OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(true); } }
        public Bounds bounds { get { return new Bounds(new Vector3(Center.x, Center.y, transform.position.z), Half * 2); } }

        internal Vector2 Center { get { return transform.position + Vector3.Scale(transform.lossyScale, offset); } }
        internal Vector2 Scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        // Half size of a box; a circle gives (radius, radius) and a non-negative Radius.
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1; } }

        public bool OverlapPoint(Vector2 p)
        {
            var d = p - Center;
            return Radius >= 0 ? d.magnitude <= Radius : Math.Abs(d.x) <= Half.x && Math.Abs(d.y) <= Half.y;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.Radius < 0 && b.Radius < 0)
            {
                Vector2 d = a.Center - b.Center, h = a.Half + b.Half;
                return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
            }
            if (a.Radius < 0) { var t = a; a = b; b = t; }
            if (b.Radius >= 0) return Vector2.Distance(a.Center, b.Center) < a.Radius + b.Radius;
            Vector2 c = a.Center, bc = b.Center, bh = b.Half;
            var q = new Vector2(Mathf.Clamp(c.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(c.y, bc.y - bh.y, bc.y + bh.y));
            return Vector2.Distance(q, c) < a.Radius;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Half { get { var s = Scale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { return radius * Math.Max(Scale.x, Scale.y); } }
        internal override Vector2 Half { get { return new Vector2(Radius, Radius); } }
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] Vector2 force;
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1;
        /// <summary>
        /// gravityScale is stored, but Move never reads it, so a body moves only by its velocity
        /// and by AddForce; Unity pulls each dynamic body down by global gravity times
        /// gravityScale.
        /// </summary>
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void AddForce(Vector2 f) { force += f; }

        internal void Move(float dt)
        {
            if (!isKinematic) velocity += force / mass * dt;
            force = Vector2.zero;
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int mask)
        {
            return Host.SceneObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);
        }

        // Results sorted by increasing z, as in Unity.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }

        internal static void Step(float dt)
        {
            foreach (var g in Host.SceneObjects().Where(g => g.activeInHierarchy).ToArray())
                foreach (var b in g.components.OfType<Rigidbody2D>().ToArray()) b.Move(dt);
            contacts.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            var all = Colliders(-1).ToArray();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    // Overlapping solid colliders are only reported here and are never pushed
                    // apart, whereas Unity's solver separates them.
                    if (!Collider2D.Overlap(a, b)) { contacts.Remove((a, b)); continue; }
                    // A message goes out only on the first step of an overlap; this stub never
                    // sends the Stay or Exit messages (OnTriggerStay2D, OnTriggerExit2D,
                    // OnCollisionStay2D, OnCollisionExit2D) that Unity sends.
                    if (!contacts.Add((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.SendMessage("OnTriggerEnter2D", b);
                        b.SendMessage("OnTriggerEnter2D", a);
                    }
                    else
                    {
                        a.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                        b.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name); }
        public static int GetMask(params string[] layers)
        {
            int m = 0;
            foreach (var n in layers) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
            return m;
        }
    }
}
