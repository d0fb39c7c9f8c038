// Stand-in for Unity's 2D physics (engine not rebuilt): gravity, velocity, box overlaps, landing on solids, trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        Vector2 _velocity;
        internal bool sleeping;
        internal Vector3 prev;
        public float gravityScale { get; set; } = 1f;
        public float angularVelocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 velocity { get { return _velocity; } set { _velocity = value; if (value != Vector2.zero) sleeping = false; } }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        internal Vector2 v { get { return _velocity; } set { _velocity = value; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual Rect Box()
        {
            var s = transform.lossyScale;
            var c = (Vector2)transform.position + Vector2.Scale(offset, s);
            return new Rect(c.x, c.y, 0, 0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Only position and lossyScale shape the box, so a rotated collider keeps an axis-aligned
        /// box here, unlike Unity, which rotates its collision shape.
        /// </summary>
        internal override Rect Box()
        {
            var s = transform.lossyScale;
            var c = (Vector2)transform.position + Vector2.Scale(offset, s);
            float w = Mathf.Abs(size.x * s.x), h = Mathf.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        const float Eps = 0.01f;
        /// <summary>
        /// Gravity is fixed at Unity's default here and cannot be changed, unlike Unity's settable
        /// Physics2D.gravity.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();
        internal static Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

        internal static void Reset() { ignored.Clear(); contacts.Clear(); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            var a = Tuple.Create(collider1, collider2);
            var b = Tuple.Create(collider2, collider1);
            if (ignore) { ignored.Add(a); ignored.Add(b); } else { ignored.Remove(a); ignored.Remove(b); }
        }

        static bool Overlap(Rect a, Rect b) { return a.xMin < b.xMax + Eps && b.xMin < a.xMax + Eps && a.yMin < b.yMax + Eps && b.yMin < a.yMax + Eps; }
        static bool Dyn(Rigidbody2D r) { return r != null; }

        internal static void Step(float dt)
        {
            var objs = EngineHost.objects.Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in objs.SelectMany(g => g.GetComponents<Rigidbody2D>()))
            {
                rb.prev = rb.transform.position;
                if (rb.sleeping) continue;
                var v = rb.v + gravity * rb.gravityScale * dt;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.v = v;
                if (v != Vector2.zero) rb.transform.position += (Vector3)(v * dt);
                if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && rb.angularVelocity != 0) rb.transform.rotation = rb.transform.rotation * Quaternion.Euler(0, 0, rb.angularVelocity * dt);
            }
            var cols = objs.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains(Tuple.Create(a, b))) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    if (!trig && !Dyn(ra) && !Dyn(rb)) continue;
                    if (!Overlap(a.Box(), b.Box())) continue;
                    // Only a body hitting a collider without a rigidbody is pushed out here; two
                    // overlapping bodies only get collision messages, while Unity separates them.
                    if (!trig)
                    {
                        if (Dyn(ra) && !Dyn(rb)) Resolve(a, ra, b);
                        else if (Dyn(rb) && !Dyn(ra)) Resolve(b, rb, a);
                    }
                    now[Tuple.Create(a, b)] = trig;
                }
            var old = contacts;
            contacts = now;
            foreach (var p in now)
                Message(p.Key.Item1, p.Key.Item2, p.Value, old.ContainsKey(p.Key) ? "Stay2D" : "Enter2D");
            foreach (var p in old)
                if (!now.ContainsKey(p.Key)) Message(p.Key.Item1, p.Key.Item2, p.Value, "Exit2D");
        }

        static void Resolve(Collider2D mc, Rigidbody2D m, Collider2D oc)
        {
            Rect a = mc.Box(), b = oc.Box();
            var d = m.transform.position - m.prev;
            Rect pa = new Rect(a.x - d.x, a.y - d.y, a.width, a.height);
            var v = m.v;
            Vector3 push = Vector3.zero;
            if (pa.yMin >= b.yMax - Eps || pa.yMax <= b.yMin + Eps || pa.xMin < b.xMax - Eps && b.xMin < pa.xMax - Eps)
            {
                if (a.center.y >= b.center.y) { push.y = b.yMax - a.yMin; if (v.y < 0) v.y = 0; }
                else { push.y = b.yMin - a.yMax; if (v.y > 0) v.y = 0; }
            }
            else
            {
                if (a.center.x >= b.center.x) { push.x = b.xMax - a.xMin; if (v.x < 0) v.x = 0; }
                else { push.x = b.xMin - a.xMax; if (v.x > 0) v.x = 0; }
            }
            m.v = v;
            m.transform.position += push;
        }

        static void Message(Collider2D a, Collider2D b, bool trig, string phase)
        {
            if (trig)
            {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
                return;
            }
            Send(a, "OnCollision" + phase, new Collision2D { collider = b });
            Send(b, "OnCollision" + phase, new Collision2D { collider = a });
        }

        static void Send(Collider2D c, string msg, object arg)
        {
            if (c.destroyed || c.gameObject == null || c.gameObject.destroyed) return;
            c.gameObject.SendMessage(msg, arg);
        }
    }
}
