// Stand-in for Unity's 2D physics: Rigidbody2D, Collider2D (BoxCollider2D, CircleCollider2D),
// Physics2D and LayerMask. Bodies move by their velocity under gravity; overlaps are found by shape
// tests and reported as OnTriggerEnter2D when they start. No collision response is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool useAutoMass;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>
        /// The body's angle about Z in degrees, written to its transform.
        /// </summary>
        public float rotation
        {
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        /// <summary>
        /// Force × fixedDeltaTime / mass is added to the velocity of a dynamic body.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic && mass > 0f)
            {
                velocity += force * Time.fixedDeltaTime / mass;
            }
        }

        /// <summary>
        /// No torque is simulated, so the point only matters to Unity.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            AddForce(force);
        }

        // A pooled body that comes back into the scene starts at rest.
        internal override void OnEngineEnable()
        {
            velocity = Vector2.zero;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World-space shape, refreshed once per physics step.
        [NonSerialized] internal Vector2 center;
        [NonSerialized] internal Vector2 axisX = Vector2.right;
        [NonSerialized] internal Vector2 axisY = Vector2.up;
        [NonSerialized] internal Vector2 half;
        [NonSerialized] internal float worldRadius;
        [NonSerialized] internal Rigidbody2D body;

        internal abstract bool IsCircle { get; }

        internal virtual void UpdateShape()
        {
            center = transform.TransformPoint(offset);
            Quaternion r = transform.rotation;
            Vector3 x = r * Vector3.right;
            Vector3 y = r * Vector3.up;
            axisX = ((Vector2)x).normalized;
            axisY = ((Vector2)y).normalized;
            body = attachedRigidbody;
        }

        // Half-size of the square that holds the shape, for a quick rejection.
        internal float Reach { get { return IsCircle ? worldRadius : half.magnitude; } }

        internal bool Overlaps(Collider2D other)
        {
            if ((center - other.center).magnitude > Reach + other.Reach)
            {
                return false;
            }
            if (IsCircle && other.IsCircle)
            {
                return (center - other.center).magnitude < worldRadius + other.worldRadius;
            }
            if (IsCircle)
            {
                return other.BoxTouchesCircle(center, worldRadius);
            }
            if (other.IsCircle)
            {
                return BoxTouchesCircle(other.center, other.worldRadius);
            }
            foreach (var axis in new[] { axisX, axisY, other.axisX, other.axisY })
            {
                float distance = Mathf.Abs(Vector2.Dot(other.center - center, axis));
                if (distance >= Projection(axis) + other.Projection(axis))
                {
                    return false;
                }
            }
            return true;
        }

        float Projection(Vector2 axis)
        {
            return half.x * Mathf.Abs(Vector2.Dot(axisX, axis)) + half.y * Mathf.Abs(Vector2.Dot(axisY, axis));
        }

        bool BoxTouchesCircle(Vector2 point, float r)
        {
            Vector2 d = point - center;
            float lx = Vector2.Dot(d, axisX);
            float ly = Vector2.Dot(d, axisY);
            float cx = Mathf.Clamp(lx, -half.x, half.x);
            float cy = Mathf.Clamp(ly, -half.y, half.y);
            return new Vector2(lx - cx, ly - cy).magnitude < r;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool IsCircle { get { return false; } }

        internal override void UpdateShape()
        {
            base.UpdateShape();
            Vector3 s = transform.lossyScale;
            half = new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool IsCircle { get { return true; } }

        internal override void UpdateShape()
        {
            base.UpdateShape();
            Vector3 s = transform.lossyScale;
            worldRadius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static void ResetContacts()
        {
            contacts.Clear();
            Array.Clear(ignored, 0, ignored.Length);
        }

        /// <summary>
        /// Moves the bodies, then reports each pair of colliders that started to overlap: at least
        /// one a trigger, at least one with a body, not both on the same body, on layers that
        /// collide. Each side's object and its body's object get OnTriggerEnter2D(the other), pairs
        /// in the order they began to touch during the step.
        /// </summary>
        internal static void Step(float dt)
        {
            var moves = new Dictionary<Rigidbody2D, Vector2>();
            var colliders = new List<Collider2D>();
            foreach (var c in World.LiveComponents())
            {
                if (c is Rigidbody2D rb && rb.gameObject.activeInHierarchy)
                {
                    // Exact for a constant gravity, so a lobbed shot lands where it was aimed.
                    Vector2 acceleration = rb.bodyType == RigidbodyType2D.Dynamic ? gravity * rb.gravityScale : Vector2.zero;
                    Vector2 move = rb.velocity * dt + acceleration * (dt * dt / 2f);
                    rb.velocity += acceleration * dt;
                    if (move.x != 0f || move.y != 0f)
                    {
                        rb.transform.position += (Vector3)move;
                        moves[rb] = move;
                    }
                }
            }
            foreach (var c in World.LiveComponents())
            {
                if (c is Collider2D col && World.Running(col))
                {
                    col.UpdateShape();
                    colliders.Add(col);
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var started = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if ((a.body == null && b.body == null) || (a.body != null && a.body == b.body))
                    {
                        continue;
                    }
                    if (ignored[a.gameObject.layer, b.gameObject.layer] || !a.Overlaps(b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                    {
                        started.Add((a, b));
                    }
                }
            }
            contacts = now;
            foreach (var (a, b) in started.OrderBy(pair => Entry(pair, moves)).ToList())
            {
                // Earlier messages of this step may have turned either side off.
                if (World.Running(a) && World.Running(b))
                {
                    Send(a, b);
                    Send(b, a);
                }
            }
        }

        /// <summary>
        /// When in the step a pair began to touch, in eighths: the shapes are moved back along
        /// their bodies' moves and tested from the start of the step on.
        /// </summary>
        static float Entry((Collider2D, Collider2D) pair, Dictionary<Rigidbody2D, Vector2> moves)
        {
            var (a, b) = pair;
            Vector2 moveA = a.body != null && moves.TryGetValue(a.body, out var ma) ? ma : Vector2.zero;
            Vector2 moveB = b.body != null && moves.TryGetValue(b.body, out var mb) ? mb : Vector2.zero;
            Vector2 centerA = a.center, centerB = b.center;
            float entry = 1f;
            for (int i = 0; i < 8; i++)
            {
                float back = 1f - i / 8f;
                a.center = centerA - moveA * back;
                b.center = centerB - moveB * back;
                if (a.Overlaps(b))
                {
                    entry = i / 8f;
                    break;
                }
            }
            a.center = centerA;
            b.center = centerB;
            return entry;
        }

        static void Send(Collider2D self, Collider2D other)
        {
            var targets = new List<GameObject> { self.gameObject };
            if (self.body != null && self.body.gameObject != self.gameObject)
            {
                targets.Add(self.body.gameObject);
            }
            foreach (var go in targets)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!c.destroyed && c is MonoBehaviour mb)
                    {
                        World.CallMessage(mb, "OnTriggerEnter2D", other);
                    }
                }
            }
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the ones the game's scripts name.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Head", "Body", "Leg", "Armor", "Apex", "Weapon", "Explosion", "Xuyen"
        };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}
