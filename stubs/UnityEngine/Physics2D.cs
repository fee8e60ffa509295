// Stand-in for Unity's 2D physics: bodies move each fixed step, circle and box colliders overlap,
// new overlaps send OnTriggerEnter2D or OnCollisionEnter2D to both objects, and a dynamic body's
// solid collider is pushed out of a static one and bounces by the material's bounciness.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public float mass = 1f;
        [NonSerialized] Vector2 velocityValue;
        [NonSerialized] public float angularVelocity;
        [NonSerialized] internal bool sleeping;
        [NonSerialized] internal Vector2? pendingMove;

        public Vector2 velocity { get => velocityValue; set { velocityValue = value; sleeping = false; } }
        public Vector2 position => transform.position;

        public void MovePosition(Vector2 target) => pendingMove = target;
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;

        // Torque over a disc's inertia; a body without a circle counts as a disc of radius 1.
        public void AddTorque(float torque)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            var circle = gameObject.GetComponent<CircleCollider2D>();
            float r = circle != null ? circle.WorldRadius : 1f;
            float inertia = Math.Max(0.5f * mass * r * r, 1e-3f);
            angularVelocity += torque / inertia * Mathf.Rad2Deg * Time.fixedDeltaTime;
            sleeping = false;
        }

        internal void Integrate(float dt)
        {
            var t = transform;
            if (pendingMove.HasValue)
            {
                Vector3 p = t.position;
                t.position = new Vector3(pendingMove.Value.x, pendingMove.Value.y, p.z);
                pendingMove = null;
                return;
            }
            if (sleeping || bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocityValue += Physics2D.gravity * gravityScale * dt;
            t.position += (Vector3)(velocityValue * dt);
            if (angularVelocity != 0f) t.Rotate(new Vector3(0, 0, angularVelocity * dt));
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentRef)
                {
                    var rb = t.gameObjectRef.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }
        internal float Bounciness => sharedMaterial != null ? sharedMaterial.bounciness : 0f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 HalfSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public class Collision2D
    {
        /// <summary>
        /// Collision2D here carries only the other collider, unlike Unity's, which also reports
        /// contact points and relative velocity.
        /// </summary>
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            touching.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        static Collider2D[] ActiveColliders() =>
            EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => !c.destroyed && c.enabled).ToArray();

        internal static void Step(float dt)
        {
            foreach (var go in EngineLoop.AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (var rb in go.components.OfType<Rigidbody2D>().ToArray())
                        if (!rb.destroyed) rb.Integrate(dt);

            var colliders = ActiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ignored[a.gameObjectRef.layer, b.gameObjectRef.layer]) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == rbb || (ra == null && rbb == null)) continue;
                    if (!Overlap(a, b, out Vector2 normal, out float depth)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger) Resolve(a, ra, b, rbb, normal, depth);
                    if (!touching.Contains((a, b))) enters.Add((a, b, trigger));
                }
            touching = now;
            // Only enter messages are sent, and only for pairs that began overlapping this step;
            // Unity also sends the Stay and Exit messages for triggers and collisions, which this
            // stub never sends.
            foreach (var (a, b, trigger) in enters)
            {
                if (a.destroyed || b.destroyed) continue;
                if (trigger)
                {
                    EngineLoop.Send(a.gameObjectRef, "OnTriggerEnter2D", b);
                    if (!b.destroyed && !a.destroyed) EngineLoop.Send(b.gameObjectRef, "OnTriggerEnter2D", a);
                }
                else
                {
                    EngineLoop.Send(a.gameObjectRef, "OnCollisionEnter2D", new Collision2D { collider = b });
                    if (!b.destroyed && !a.destroyed) EngineLoop.Send(b.gameObjectRef, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        // A dynamic body against a static or kinematic collider: pushed out along the normal (from
        // b to a) and its velocity reflected, times the larger bounciness.
        static void Resolve(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb, Vector2 normal, float depth)
        {
            bool aDyn = ra != null && ra.bodyType == RigidbodyType2D.Dynamic;
            bool bDyn = rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
            // Two dynamic bodies are not separated here, unlike Unity, whose solver pushes dynamic
            // bodies apart from each other as well.
            if (aDyn == bDyn) return;
            Rigidbody2D body = aDyn ? ra : rb;
            Vector2 n = aDyn ? normal : -normal;
            body.transform.position += (Vector3)(n * depth);
            float vn = Vector2.Dot(body.velocity, n);
            if (vn < 0f)
            {
                float e = Math.Max(a.Bounciness, b.Bounciness);
                body.velocity -= n * ((1 + e) * vn);
            }
        }

        internal static bool Contains(Collider2D c, Vector2 p)
        {
            if (c is CircleCollider2D cc) return (p - cc.Center).magnitude <= cc.WorldRadius;
            var box = (BoxCollider2D)c;
            Vector2 d = p - box.Center, h = box.HalfSize;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
        }

        // Normal points from b to a.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = new Vector2(0, 1);
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.Center - cb.Center;
                float dist = d.magnitude, r = ca.WorldRadius + cb.WorldRadius;
                if (dist >= r) return false;
                normal = dist > 1e-5f ? d / dist : new Vector2(0, 1);
                depth = r - dist;
                return true;
            }
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            if (a is CircleCollider2D circle && b is BoxCollider2D box)
            {
                Vector2 c = circle.Center, bc = box.Center, h = box.HalfSize;
                Vector2 closest = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
                Vector2 d = c - closest;
                float dist = d.magnitude, r = circle.WorldRadius;
                if (dist >= r) return false;
                if (dist > 1e-5f)
                {
                    normal = d / dist;
                    depth = r - dist;
                }
                else
                {
                    Vector2 rel = c - bc;
                    float px = h.x - Math.Abs(rel.x), py = h.y - Math.Abs(rel.y);
                    if (px < py) { normal = new Vector2(Mathf.Sign(rel.x), 0); depth = px + r; }
                    else { normal = new Vector2(0, Mathf.Sign(rel.y)); depth = py + r; }
                }
                return true;
            }
            var b1 = (BoxCollider2D)a;
            var b2 = (BoxCollider2D)b;
            // Boxes are treated as axis-aligned and the transform's rotation is ignored, whereas
            // Unity's box colliders turn with their transform.
            Vector2 delta = b1.Center - b2.Center, hs = b1.HalfSize + b2.HalfSize;
            float ox = hs.x - Math.Abs(delta.x), oy = hs.y - Math.Abs(delta.y);
            if (ox <= 0 || oy <= 0) return false;
            if (ox < oy) { normal = new Vector2(Mathf.Sign(delta.x), 0); depth = ox; }
            else { normal = new Vector2(0, Mathf.Sign(delta.y)); depth = oy; }
            return true;
        }

        // OnMouseDown to each active collider under a press, in screen pixels.
        internal static void SendMouseDown(Vector3 screen)
        {
            var cam = Camera.main;
            if (cam == null) return;
            Vector2 p = cam.ScreenToWorldPoint(screen);
            // Every active collider containing the point gets OnMouseDown, even colliders stacked
            // under others; Unity sends it only to the collider its mouse ray hits.
            foreach (var c in ActiveColliders())
                if (!c.destroyed && Contains(c, p)) EngineLoop.Send(c.gameObjectRef, "OnMouseDown");
        }
    }
}
