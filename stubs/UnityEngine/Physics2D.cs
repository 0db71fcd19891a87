// Stand-in for Unity's 2D physics, kept plain: box tests of colliders, trigger/collision messages, velocity, raycasts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var r = t.GetComponent<Rigidbody2D>();
                    if (r != null)
                    {
                        return r;
                    }
                }
                return null;
            }
        }

        /// <summary>The world box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Box(out var min, out var max);
                var b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        internal abstract void Box(out Vector2 min, out Vector2 max);

        /// <summary>The world box around a local rectangle (centre c, half size h), rotation and scale included.</summary>
        internal void Corners(Vector2 c, Vector2 h, out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = transform.TransformPoint(new Vector3(c.x + (i % 2 == 0 ? -h.x : h.x), c.y + (i < 2 ? -h.y : h.y), 0f));
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Overlaps and ray hits use the world-axis box around the rotated, scaled rectangle, so a
        /// rotated box reaches further than Unity's turned shape.
        /// </summary>
        internal override void Box(out Vector2 min, out Vector2 max) => Corners(offset, size * 0.5f, out min, out max);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            // The circle is tested as the square around it, so points near its corners hit here
            // where they miss Unity's round shape.
            Vector2 c = transform.TransformPoint(offset), s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            min = c - new Vector2(r, r);
            max = c + new Vector2(r, r);
        }
    }

    /// <summary>Moves its object by velocity each fixed step; no gravity or forces.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    /// <summary>What a collision message gets: collider is the other one, otherCollider this one.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>Pairs touching after the last step, and whether a trigger is in the pair.</summary>
        internal static readonly Dictionary<(Collider2D a, Collider2D b), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static Collider2D[] Colliders() =>
            Runtime.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

        /// <summary>Every collider the ray from origin crosses, nearest first (colliders holding the origin at distance 0).</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // Only each collider's box is tested, with no layer mask, and a hit gives collider,
            // point and distance but no normal, unlike Unity's RaycastHit2D.
            var d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                c.Box(out var min, out var max);
                float near = 0f, far = distance;
                bool miss = false;
                float[] o = { origin.x, origin.y }, v = { d.x, d.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    if (Mathf.Abs(v[axis]) < 1e-9f)
                    {
                        miss = o[axis] < lo[axis] || o[axis] > hi[axis];
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / v[axis], t2 = (hi[axis] - o[axis]) / v[axis];
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    near = Mathf.Max(near, t1);
                    far = Mathf.Min(far, t2);
                    miss = near > far;
                }
                if (!miss)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * near, distance = near });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>One fixed step: bodies move by velocity, then overlapping boxes get Enter/Stay/Exit messages.</summary>
        internal static void Step()
        {
            foreach (var body in Runtime.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Rigidbody2D>()).ToArray())
            {
                // Non-trigger overlaps are reported but never pushed apart, so bodies pass through
                // each other, unlike with Unity's solver.
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
            }
            var cols = Colliders();
            var boxes = new (Vector2 min, Vector2 max)[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].Box(out boxes[i].min, out boxes[i].max);
            }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var hit = new List<(int, int)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Rigidbody2D ra = cols[i].attachedRigidbody, rb = cols[j].attachedRigidbody;
                    if (ra == rb || boxes[i].min.x >= boxes[j].max.x || boxes[j].min.x >= boxes[i].max.x
                        || boxes[i].min.y >= boxes[j].max.y || boxes[j].min.y >= boxes[i].max.y)
                    {
                        continue;
                    }
                    now[Key(cols[i], cols[j])] = cols[i].isTrigger || cols[j].isTrigger;
                    hit.Add((i, j));
                }
            }
            foreach (var old in contacts.Where(p => !now.ContainsKey(p.Key)).ToArray())
            {
                Tell(old.Key.a, old.Key.b, old.Value, "Exit", null, default);
                Tell(old.Key.b, old.Key.a, old.Value, "Exit", null, default);
            }
            var before = new Dictionary<(Collider2D, Collider2D), bool>(contacts);
            contacts.Clear();
            foreach (var (i, j) in hit)
            {
                var key = Key(cols[i], cols[j]);
                contacts[key] = now[key];
                var phase = before.ContainsKey(key) ? "Stay" : "Enter";
                Tell(cols[i], cols[j], now[key], phase, boxes[i], boxes[j]);
                Tell(cols[j], cols[i], now[key], phase, boxes[j], boxes[i]);
            }
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);

        /// <summary>Sends one side's message to its object and, when that is another object, its Rigidbody2D's.</summary>
        static void Tell(Collider2D self, Collider2D other, bool trigger, string phase, (Vector2 min, Vector2 max)? me, (Vector2 min, Vector2 max) it)
        {
            object arg = other;
            if (!trigger)
            {
                var contact = new ContactPoint2D[0];
                if (me.HasValue)
                {
                    var (min, max) = me.Value;
                    Vector2 lo = new Vector2(Mathf.Max(min.x, it.min.x), Mathf.Max(min.y, it.min.y));
                    Vector2 hi = new Vector2(Mathf.Min(max.x, it.max.x), Mathf.Min(max.y, it.max.y));
                    Vector2 away = (min + max) - (it.min + it.max);
                    // Unity gives real contact points, while here there is one: the middle of the
                    // box overlap, with the normal along the thinner overlap axis, pointing from
                    // the other box toward this one. For example, boxes (0,0)-(2,2) and
                    // (1.5,0.5)-(3,1.5) overlap 0.5 wide and 1 high, which gives point (1.75,1)
                    // and normal (-1,0).
                    var normal = hi.x - lo.x < hi.y - lo.y ? new Vector2(away.x >= 0f ? 1f : -1f, 0f) : new Vector2(0f, away.y >= 0f ? 1f : -1f);
                    contact = new[] { new ContactPoint2D { point = (lo + hi) * 0.5f, normal = normal } };
                }
                arg = new Collision2D { collider = other, otherCollider = self, contacts = contact };
            }
            var name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            var body = self.attachedRigidbody;
            foreach (var g in new[] { self.gameObject, body != null && body.gameObject != self.gameObject ? body.gameObject : null })
            {
                if (g != null && g.activeInHierarchy)
                {
                    foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                    {
                        Runtime.Send(m, name, arg);
                    }
                }
            }
        }
    }
}
