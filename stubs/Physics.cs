// Stand-in for the Unity engine (not Unity's code): plain 2D physics. Colliders are axis-aligned boxes scaled by
// their transform; bodies fall, are pushed out of solid colliders that have no body, and no body turns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        public bool isTrigger;
        internal virtual Vector2 Size { get { return Vector2.one; } }
        /// <summary>
        /// Boxes centre on the transform position. This stub has no collider offset, which Unity
        /// adds.
        /// </summary>
        internal Vector2 Min { get { return (Vector2)transform.position - Extents; } }
        internal Vector2 Max { get { return (Vector2)transform.position + Extents; } }
        Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Size.x * Math.Abs(s.x), Size.y * Math.Abs(s.y)) / 2; } }
        internal bool Live { get { return enabled && !destroyed && go.activeInHierarchy; } }
        internal bool Overlaps(Collider2D o) {
            return Min.x < o.Max.x && o.Min.x < Max.x && Min.y < o.Max.y && o.Min.y < Max.y;
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal override Vector2 Size { get { return new Vector2(2 * radius, 2 * radius); } }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1;
        [NonSerialized] Vector2 force;
        public void AddForce(Vector2 f) { force = force + f; }

        // One step: gravity and forces change the velocity (mass 1), the body moves and is pushed out of solids.
        internal void Step(List<Collider2D> solids, HashSet<(Collider2D, Collider2D)> touching) {
            velocity = velocity + (new Vector2(0, -9.81f * gravityScale) + force) * Time.deltaTime;
            force = Vector2.zero;
            if (velocity == Vector2.zero) return;
            transform.position = transform.position + (Vector3)(velocity * Time.deltaTime);
            foreach (Collider2D c in go.components.OfType<Collider2D>().Where(c => c.Live && !c.isTrigger)) {
                foreach (Collider2D s in solids.Where(s => s.go != go && c.Overlaps(s))) {
                    float left = c.Max.x - s.Min.x, right = s.Max.x - c.Min.x, down = c.Max.y - s.Min.y, up = s.Max.y - c.Min.y;
                    float dx = left < right ? -left : right, dy = down < up ? -down : up;
                    if (Math.Abs(dx) < Math.Abs(dy)) {
                        transform.position = transform.position + new Vector3(dx, 0);
                        if (velocity.x * dx < 0) velocity.x = 0;
                    } else {
                        transform.position = transform.position + new Vector3(0, dy);
                        if (velocity.y * dy < 0) velocity.y = 0;
                    }
                    touching.Add((c, s));
                }
            }
        }
    }

    public class Collision2D {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return (object)hit.collider != null; }
    }

    public static class Physics2D {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() {
            return Host.Scene().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.Live).ToList();
        }

        // The nearest hit along the ray among colliders whose layer is in the mask; a ray that starts inside hits at once.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
                float near = 0, far = distance;
                if (!Slab(origin.x, d.x, c.Min.x, c.Max.x, ref near, ref far) || !Slab(origin.y, d.y, c.Min.y, c.Max.y, ref near, ref far)) continue;
                if (near < best.distance) best = new RaycastHit2D { collider = c, point = origin + d * near, distance = near };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far) {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        // The physics step: bodies move, then collisions and trigger overlaps that start or stop are told to the scripts.
        internal static void Step() {
            List<Collider2D> colliders = Colliders();
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Host.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>()) {
                body.Step(solids, now);
            }
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.go != b.go && a.Overlaps(b)) now.Add((a, b));
                }
            }
            // Only enter messages and OnTriggerExit2D are ever sent. OnCollisionStay2D,
            // OnTriggerStay2D and OnCollisionExit2D, which Unity sends, never are.
            foreach (var pair in now.Where(p => !contacts.Contains(p))) {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                Tell(pair.Item1, pair.Item2, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                Tell(pair.Item2, pair.Item1, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live && (p.Item1.isTrigger || p.Item2.isTrigger))) {
                Tell(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Tell(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            contacts = now;
        }

        static void Tell(Collider2D to, Collider2D other, string message) {
            object arg = message == "OnCollisionEnter2D" ? new Collision2D { collider = other } : (object)other;
            // Messages reach scripts on the collider's own object only. Unity also sends them to
            // scripts on the object that holds the attached Rigidbody2D.
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(b, message, arg);
        }
    }
}
