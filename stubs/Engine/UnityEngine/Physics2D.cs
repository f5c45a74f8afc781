// Stands in for UnityEngine's 2D physics: bodies move under gravity and forces at the fixed step; circle, box,
// capsule and polygon colliders touch, stop or bounce dynamic bodies and send collision and trigger messages
// (the simulation is in Physics2DWorld.cs); circle and point queries; layers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        float massValue = 1f;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        /// <summary>Kept above 0.0001, as Unity keeps it.</summary>
        public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 0.0001f); } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        /// <summary>A force acts for one fixed step; an impulse at once. Kinematic bodies take neither.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        internal override void Attached() { Physics2D.bodies.Add(this); }
        internal override void Detached() { Physics2D.bodies.Remove(this); }
    }

    /// <summary>A hit faster than 1 unit/s bounces back with the bounciness's share of its speed; friction slows a body along the surface it touches.</summary>
    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        [NonSerialized] internal int id;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        internal override void Attached() { id = ++Physics2D.lastId; Physics2D.colliders.Add(this); }
        internal override void Detached() { Physics2D.colliders.Remove(this); }

        /// <summary>The body it moves with: a Rigidbody2D on its object or the nearest parent.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal bool Live { get { return !destroyed && enabled && gameObject.InScene && gameObject.activeInHierarchy; } }

        internal Vector2 World(Vector2 local) { return transform.TransformPoint(local + offset); }

        /// <summary>The collider in world space: position, rotation and lossy scale applied.</summary>
        internal virtual Shape Shape() { return new Shape(new[] { World(Vector2.zero) }, 0f); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            return new Shape(new[] { World(Vector2.zero) }, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Shape Shape()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return new Shape(new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) }, 0f);
        }
    }

    /// <summary>A segment along its direction with round ends: width (vertical) or height (horizontal) is the diameter.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public CapsuleDirection2D direction { get; set; }

        internal override Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float length = vertical ? size.y * Mathf.Abs(s.y) : size.x * Mathf.Abs(s.x);
            float r = Mathf.Min(length, vertical ? size.x * Mathf.Abs(s.x) : size.y * Mathf.Abs(s.y)) / 2f;
            Vector2 centre = World(Vector2.zero);
            Vector2 axis = (World(vertical ? Vector2.up : new Vector2(1f, 0f)) - centre).normalized * (length / 2f - r);
            return new Shape(new[] { centre - axis, centre + axis }, r);
        }
    }

    /// <summary>One path (path 0), closed.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        public void SetPath(int index, Vector2[] path) { points = (Vector2[])path.Clone(); }

        internal override Shape Shape() { return new Shape(points.Select(World).ToArray(), 0f); }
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

    public static partial class Physics2D
    {
        /// <summary>Every layer but "Ignore Raycast".</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static int lastId;
        static readonly int[] ignoredLayers = new int[32];

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>The layer collision matrix: colliders on those two layers neither touch nor trigger.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        internal static bool Ignored(int layer1, int layer2) { return (ignoredLayers[layer1] & (1 << layer2)) != 0; }

        /// <summary>Colliders (triggers too) whose shape lies within radius of the point, nearest the camera (lowest z) first.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Query(new Shape(new[] { point }, radius), layerMask);
        }

        /// <summary>Only the point form (the code casts with Vector2.zero): the collider holding the origin that is nearest the camera.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Query(new Shape(new[] { origin }, 0f), DefaultRaycastLayers).FirstOrDefault(), point = origin };
        }

        static Collider2D[] Query(Shape shape, int layerMask)
        {
            return colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && Separate(shape, c.Shape()).separation <= 0f)
                .OrderBy(c => c.transform.position.z).ToArray();
        }

        internal static void Reset()
        {
            bodies.Clear();
            colliders.Clear();
            touching.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            gravity = new Vector2(0f, -9.81f);
        }
    }
}
