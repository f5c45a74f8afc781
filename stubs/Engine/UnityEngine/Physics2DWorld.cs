// Part of the engine stand-in's 2D physics (see Physics2D.cs): the fixed step. Bodies are swept in sub-steps so
// fast shells do not pass through the terrain or a tank; a dynamic body that meets a solid collider is put back
// at its surface and loses the speed into it (or bounces by its material) and some along it (friction); then
// Enter/Stay/Exit messages go to the scripts on both objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A collider in world space: a point, a segment or (3 points or more) a closed polygon, grown by radius.</summary>
    internal struct Shape
    {
        public readonly Vector2[] points;
        public readonly float radius;
        public readonly Vector2 min, max;

        public Shape(Vector2[] points, float radius)
        {
            this.points = points;
            this.radius = radius;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                min = new Vector2(Mathf.Min(min.x, p.x - radius), Mathf.Min(min.y, p.y - radius));
                max = new Vector2(Mathf.Max(max.x, p.x + radius), Mathf.Max(max.y, p.y + radius));
            }
        }

        public bool Closed { get { return points.Length >= 3; } }
        public int Segments { get { return points.Length >= 3 ? points.Length : 1; } }
        public Vector2 From(int i) { return points[i]; }
        public Vector2 To(int i) { return points[(i + 1) % points.Length]; }

        public bool Near(Shape other, float margin)
        {
            return min.x - margin <= other.max.x && other.min.x - margin <= max.x && min.y - margin <= other.max.y && other.min.y - margin <= max.y;
        }

        /// <summary>Half the smallest width, to size the sub-steps.</summary>
        public float Thickness { get { return Mathf.Max(radius, Mathf.Min(max.x - min.x, max.y - min.y) / 2f); } }
    }

    /// <summary>Where two shapes meet. normal: the way to push the first out of the second; point: on the second's surface.</summary>
    internal struct Contact
    {
        public float separation;
        public Vector2 normal;
        public Vector2 point;
    }

    public static partial class Physics2D
    {
        const float Skin = 0.01f;            // shapes this close count as touching
        const float BounceThreshold = 1f;    // slower hits do not bounce
        const int MaxSubSteps = 1000;

        sealed class Touch
        {
            public Collider2D a, b;          // a: the collider of the body that found the touch
            public bool trigger;
            public Vector2 point;
        }

        static Dictionary<(int, int), Touch> touching = new Dictionary<(int, int), Touch>();

        internal static void Step(float dt)
        {
            Collider2D[] live = colliders.Where(c => c.Live).ToArray();
            Dictionary<Collider2D, Rigidbody2D> bodyOf = live.ToDictionary(c => c, c => c.Body);
            Dictionary<(int, int), Touch> now = new Dictionary<(int, int), Touch>();
            foreach (Rigidbody2D body in bodies.ToArray())
                if (!body.destroyed && body.gameObject.InScene && body.gameObject.activeInHierarchy) Move(body, dt, live, bodyOf, now);

            // Bodies moved by their transforms (crawling shells, tanks) touch where they now are.
            Shape[] shapes = live.Select(c => c.Shape()).ToArray();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    int kind = Kind(live[i], live[j], bodyOf);
                    if (kind == 0 || now.ContainsKey(Key(live[i], live[j])) || !shapes[i].Near(shapes[j], Skin)) continue;
                    Contact contact = Separate(shapes[i], shapes[j]);
                    if (kind == 2 ? contact.separation < 0f : contact.separation <= Skin) Record(now, live[i], live[j], kind == 2, contact.point);
                }
            }
            Dispatch(now);
        }

        /// <summary>0: the pair never meets; 1: solid contact; 2: trigger. As in Unity, one of the two needs a body, and a solid contact a dynamic one.</summary>
        static int Kind(Collider2D a, Collider2D b, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            Rigidbody2D ra = bodyOf[a], rb = bodyOf[b];
            if (ra == rb || Ignored(a.gameObject.layer, b.gameObject.layer)) return 0;
            if (a.isTrigger || b.isTrigger) return 2;
            return (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic) ? 1 : 0;
        }

        static (int, int) Key(Collider2D a, Collider2D b) { return a.id < b.id ? (a.id, b.id) : (b.id, a.id); }

        static void Record(Dictionary<(int, int), Touch> now, Collider2D a, Collider2D b, bool trigger, Vector2 point)
        {
            if (!now.ContainsKey(Key(a, b))) now[Key(a, b)] = new Touch { a = a, b = b, trigger = trigger, point = point };
        }

        static void Move(Rigidbody2D body, float dt, Collider2D[] live, Dictionary<Collider2D, Rigidbody2D> bodyOf, Dictionary<(int, int), Touch> now)
        {
            bool dynamic = !body.isKinematic;
            if (dynamic) body.velocity += gravity * body.gravityScale * dt;
            float distance = body.velocity.magnitude * dt;
            Collider2D[] own = live.Where(c => bodyOf[c] == body).ToArray();
            Shape[] start = own.Select(c => c.Shape()).ToArray();

            // What it may meet on the way, with their shapes (they stay put while this body moves).
            List<(Collider2D collider, Shape shape)> others = new List<(Collider2D, Shape)>();
            foreach (Collider2D other in live)
            {
                if (bodyOf[other] == body || !own.Any(c => Kind(c, other, bodyOf) != 0)) continue;
                Shape shape = other.Shape();
                if (start.Any(s => s.Near(shape, distance + Skin))) others.Add((other, shape));
            }

            int steps = 1;
            if (others.Count > 0 && distance > 0f)
                steps = Mathf.Clamp(Mathf.CeilToInt(distance / (start.Min(s => s.Thickness) / 2f + 0.001f)), 1, MaxSubSteps);
            for (int step = 0; step < steps; step++)
            {
                Translate(body, body.velocity * (dt / steps));
                foreach (Collider2D c in own)
                {
                    foreach ((Collider2D other, Shape shape) in others)
                    {
                        int kind = Kind(c, other, bodyOf);
                        if (kind == 0) continue;
                        Contact contact = Separate(c.Shape(), shape);
                        if (kind == 2)
                        {
                            if (contact.separation < 0f) Record(now, c, other, true, contact.point);
                            continue;
                        }
                        if (contact.separation > Skin) continue;
                        if (dynamic && contact.separation < 0f)
                        {
                            Translate(body, contact.normal * -contact.separation);
                            float into = Dot(body.velocity, contact.normal);
                            if (into < 0f)
                            {
                                float bounce = -into > BounceThreshold ? Mathf.Max(Bounciness(c), Bounciness(other)) : 0f;
                                body.velocity -= contact.normal * (into * (1f + bounce));
                                // Friction takes from the speed along the surface up to its share of the speed into it.
                                Vector2 along = body.velocity - contact.normal * Dot(body.velocity, contact.normal);
                                float slow = Mathf.Sqrt(Friction(c) * Friction(other)) * -into;
                                body.velocity -= along.magnitude <= slow ? along : along.normalized * slow;
                            }
                        }
                        Record(now, c, other, false, contact.point);
                    }
                }
            }
            if (!body.freezeRotation && body.angularVelocity != 0f) body.transform.Rotate(0f, 0f, body.angularVelocity * dt);
        }

        static float Bounciness(Collider2D c) { return c.sharedMaterial == null ? 0f : c.sharedMaterial.bounciness; }

        /// <summary>Unity's default friction without a material.</summary>
        static float Friction(Collider2D c) { return c.sharedMaterial == null ? 0.4f : c.sharedMaterial.friction; }

        static void Translate(Rigidbody2D body, Vector2 by)
        {
            if (by.x == 0f && by.y == 0f) return;
            Vector3 p = body.transform.position;
            body.transform.position = new Vector3(p.x + by.x, p.y + by.y, p.z);
        }

        // ---- messages ----

        static void Dispatch(Dictionary<(int, int), Touch> now)
        {
            Dictionary<(int, int), Touch> before = touching;
            touching = now;
            foreach (KeyValuePair<(int, int), Touch> pair in now)
            {
                bool stays = before.TryGetValue(pair.Key, out Touch old) && old.trigger == pair.Value.trigger;
                if (old != null && !stays) Send(old, "Exit");
                Send(pair.Value, stays ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<(int, int), Touch> pair in before)
                if (!now.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
        }

        /// <summary>To every script on each side's object (and its body's object), disabled ones too, as Unity does.</summary>
        static void Send(Touch touch, string phase)
        {
            string message = (touch.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach ((Collider2D self, Collider2D other) in new[] { (touch.a, touch.b), (touch.b, touch.a) })
            {
                object arg = touch.trigger ? other : new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = touch.point } } };
                Rigidbody2D body = self.Body;
                foreach (GameObject go in new[] { self.gameObject, body == null ? null : body.gameObject }.Where(g => g != null && !g.destroyed).Distinct())
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                        if (!mb.destroyed && mb.awakened) Messages.Send(mb, message, arg, true);
            }
        }

        // ---- geometry ----

        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        /// <summary>How far apart two shapes are (below zero: how deep they overlap), and how to push a out of b.</summary>
        internal static Contact Separate(Shape a, Shape b)
        {
            if (a.points.Length == 0 || b.points.Length == 0) return new Contact { separation = float.MaxValue };
            // A point of one core inside the other polygon: push out through its nearest edge.
            Contact deep = new Contact();
            if (b.Closed)
            {
                foreach (Vector2 p in a.points)
                {
                    if (!Inside(p, b)) continue;
                    Vector2 q = Nearest(p, b);
                    float depth = (q - p).magnitude + a.radius;
                    if (depth > -deep.separation) deep = new Contact { separation = -depth, normal = Away(q - p, q, b, a), point = q };
                }
            }
            if (a.Closed)
            {
                foreach (Vector2 p in b.points)
                {
                    if (!Inside(p, a)) continue;
                    Vector2 q = Nearest(p, a);
                    float depth = (p - q).magnitude + b.radius;
                    if (depth > -deep.separation) deep = new Contact { separation = -depth, normal = -Away(q - p, q, a, b), point = p };
                }
            }
            if (deep.separation < 0f) return deep;

            // Else the nearest points of the two cores.
            float best = float.MaxValue;
            Vector2 pa = Vector2.zero, pb = Vector2.zero;
            for (int i = 0; i < a.Segments; i++)
            {
                for (int j = 0; j < b.Segments; j++)
                {
                    float d = SegmentDistance(a.From(i), a.To(i), b.From(j), b.To(j), out Vector2 ca, out Vector2 cb);
                    if (d < best) { best = d; pa = ca; pb = cb; }
                }
            }
            Vector2 normal = Away(pa - pb, pb, b, a);
            return new Contact { separation = best - a.radius - b.radius, normal = normal, point = pb + normal * b.radius };
        }

        /// <summary>The direction normalized; when it has no length, the normal of the surface of s at q that points out of s (towards o).</summary>
        static Vector2 Away(Vector2 direction, Vector2 q, Shape s, Shape o)
        {
            if (direction.sqrMagnitude > 1e-10f) return direction.normalized;
            int edge = 0;
            float best = float.MaxValue;
            for (int i = 0; i < s.Segments; i++)
            {
                float d = SegmentDistance(q, q, s.From(i), s.To(i), out _, out _);
                if (d < best) { best = d; edge = i; }
            }
            Vector2 along = s.To(edge) - s.From(edge);
            Vector2 n = along.sqrMagnitude > 1e-10f ? new Vector2(-along.y, along.x).normalized : Vector2.up;
            bool flip = s.Closed ? Inside(q + n * 0.01f, s) : Dot(n, o.points[0] - q) < 0f;
            return flip ? -n : n;
        }

        static bool Inside(Vector2 p, Shape s)
        {
            bool inside = false;
            Vector2[] v = s.points;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x) inside = !inside;
            }
            return inside;
        }

        static Vector2 Nearest(Vector2 p, Shape s)
        {
            float best = float.MaxValue;
            Vector2 nearest = p;
            for (int i = 0; i < s.Segments; i++)
            {
                float d = SegmentDistance(p, p, s.From(i), s.To(i), out _, out Vector2 q);
                if (d < best) { best = d; nearest = q; }
            }
            return nearest;
        }

        /// <summary>The nearest points of segments p1-q1 and p2-q2 (either may be a single point) and their distance.</summary>
        static float SegmentDistance(Vector2 p1, Vector2 q1, Vector2 p2, Vector2 q2, out Vector2 c1, out Vector2 c2)
        {
            Vector2 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Dot(d1, d1), e = Dot(d2, d2), f = Dot(d2, r);
            float s = 0f, t = 0f;
            if (a <= 1e-12f && e > 1e-12f) t = Mathf.Clamp(f / e, 0f, 1f);
            else if (a > 1e-12f)
            {
                float c = Dot(d1, r);
                if (e <= 1e-12f) s = Mathf.Clamp(-c / a, 0f, 1f);
                else
                {
                    float b = Dot(d1, d2), denominator = a * e - b * b;
                    s = denominator > 1e-12f ? Mathf.Clamp((b * f - c * e) / denominator, 0f, 1f) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp(-c / a, 0f, 1f); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp((b - c) / a, 0f, 1f); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
            return (c1 - c2).magnitude;
        }
    }
}
