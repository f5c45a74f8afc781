// Stands in for UnityEngine's 2D physics: bodies move under gravity and forces at the fixed step; colliders are registered for contact detection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public bool simulated { get; set; } = true;

        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        internal override void Attached() { Physics2D.bodies.Add(this); }
        internal override void Detached() { Physics2D.bodies.Remove(this); }

        /// <summary>One fixed step: gravity into velocity, velocity into position, spin into rotation.</summary>
        internal void Step(float dt)
        {
            if (isKinematic || !simulated || !gameObject.activeInHierarchy) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (!freezeRotation && angularVelocity != 0f) transform.Rotate(0f, 0f, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal override void Attached() { Physics2D.colliders.Add(this); }
        internal override void Detached() { Physics2D.colliders.Remove(this); }

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        /// <summary>Half the size of the axis-aligned box around the collider, in world units.</summary>
        internal virtual Vector2 Extents { get { return Vector2.zero; } }

        internal bool Overlaps(Vector2 point, float radius)
        {
            Vector2 d = point - Center;
            Vector2 e = Extents;
            float dx = Mathf.Max(0f, Mathf.Abs(d.x) - e.x), dy = Mathf.Max(0f, Mathf.Abs(d.y) - e.y);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                return new Vector2(r, r);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 Extents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2f; }
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 Extents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2f; }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        public void SetPath(int index, Vector2[] path) { points = (Vector2[])path.Clone(); }

        internal override Vector2 Extents
        {
            get
            {
                if (points.Length == 0) return Vector2.zero;
                Vector3 s = transform.lossyScale;
                float x = points.Max(p => Mathf.Abs(p.x - offset.x)) * Mathf.Abs(s.x);
                float y = points.Max(p => Mathf.Abs(p.y - offset.y)) * Mathf.Abs(s.y);
                return new Vector2(x, y);
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        /// <summary>The layer of that name; an unknown name gets the next free layer number.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            names.Add(layerName);
            return names.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) mask |= 1 << NameToLayer(n);
            return mask;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics2D
    {
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in bodies.ToArray())
                if (!body.destroyed && body.gameObject.InScene) body.Step(dt);
        }

        static IEnumerable<Collider2D> Live(int layerMask)
        {
            return colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy
                && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }

        /// <summary>Colliders whose bounding box comes within radius of the point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Live(layerMask).Where(c => c.Overlaps(point, radius)).ToArray();
        }

        /// <summary>Only the point form: the first collider whose bounding box holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D hit = Live(-1).FirstOrDefault(c => c.Overlaps(origin, 0f));
            return new RaycastHit2D { collider = hit, point = origin };
        }

        internal static void Reset()
        {
            bodies.Clear();
            colliders.Clear();
            gravity = new Vector2(0f, -9.81f);
        }
    }
}
