// Stand-in for UnityEngine's physics: every collider is an axis-aligned box in world space. Each
// step sends trigger and collision messages, lets rigidbodies fall and land, and
// CharacterController.Move lands on solid colliders. No real solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>The local size of the box the collider stands in as.</summary>
        internal virtual Vector3 LocalSize => Vector3.one;
        public Bounds bounds
        {
            get
            {
                Vector3 h = LocalSize * 0.5f, min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 LocalSize => Vector3.one * radius * 2;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        /// <summary>
        /// The direction field is ignored, so the capsule is always sized upright along Y, whereas
        /// Unity lays it along X, Y or Z for direction 0, 1 or 2.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box is sized from size and sharedMesh is never read, whereas Unity collides against
        /// the mesh's own shape.
        /// </summary>
        internal override Vector3 LocalSize => size;
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f, stepOffset = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Vector3 LocalSize => new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);

        /// <summary>Moves, lands on top of solid colliders, is stopped by their sides (not by one it already
        /// overlapped before the move), and tells the scripts what it met.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            float bottomBefore = bounds.min.y;
            Bounds before = new Bounds(bounds.center, bounds.size - Vector3.one * 1e-3f);
            transform.position = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            var hits = new List<(Collider other, Vector3 normal)>();
            foreach (Collider other in Physics.Solids(this))
            {
                Bounds me = bounds, b = other.bounds;
                if (!me.Intersects(b)) continue;
                if (motion.y <= 0 && bottomBefore >= b.max.y - stepOffset - 1e-4f)
                {
                    transform.position += new Vector3(0, b.max.y - me.min.y, 0);
                    flags |= CollisionFlags.Below;
                    hits.Add((other, Vector3.up));
                }
                else if (motion.y > 0 && me.max.y - motion.y <= b.min.y + 1e-4f)
                {
                    transform.position -= new Vector3(0, me.max.y - b.min.y, 0);
                    flags |= CollisionFlags.Above;
                    hits.Add((other, Vector3.down));
                }
                else if (!before.Intersects(b))
                {
                    // A side hit undoes the whole horizontal motion, whereas Unity's
                    // CharacterController slides along the wall.
                    transform.position -= new Vector3(motion.x, 0, motion.z);
                    flags |= CollisionFlags.Sides;
                    hits.Add((other, new Vector3(-motion.x, 0, -motion.z).normalized));
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            velocity = (transform.position - start) / Time.deltaTime;
            foreach (var (other, normal) in hits)
            {
                // The point is the controller's position after the move, not the contact point on
                // the other collider's surface as in Unity.
                var hit = new ControllerColliderHit { controller = this, collider = other, normal = normal, point = transform.position, moveDirection = motion.normalized };
                foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) UnityPlayer.Send(m, "OnControllerColliderHit", hit);
            }
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Step never applies angularVelocity, so a rigidbody here never turns.
        /// </summary>
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic, freezeRotation;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point, normal, moveDirection;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { ignored.Clear(); triggers.Clear(); contacts.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static List<Collider> All() => Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToList();
        internal static IEnumerable<Collider> Solids(Collider self) =>
            All().Where(c => !c.isTrigger && c != self && c.gameObject != self.gameObject && !ignored.Contains((self, c)) && !c.transform.IsChildOf(self.transform));

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().ToList())
            {
                if (rb.isKinematic || rb.destroyed) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 before = rb.transform.position;
                rb.transform.position += rb.velocity * dt;
                foreach (Collider own in rb.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger))
                    foreach (Collider other in Solids(own))
                    {
                        Bounds me = own.bounds, b = other.bounds;
                        // Only a downward landing on a box's top is resolved: rising bodies and
                        // side hits pass through, whereas Unity resolves contacts in every
                        // direction.
                        if (!me.Intersects(b) || rb.velocity.y > 0) continue;
                        if (me.min.y - (rb.transform.position.y - before.y) >= b.max.y - 1e-3f)
                        {
                            rb.transform.position += new Vector3(0, b.max.y - me.min.y, 0);
                            rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                        }
                    }
            }

            List<Collider> all = All();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a, b)) || !a.bounds.Intersects(b.bounds)) continue;
                    // Trigger pairs form here even when neither side has a Rigidbody or
                    // CharacterController, which Unity requires before it sends trigger messages.
                    if (a.isTrigger || b.isTrigger) nowTriggers.Add((a, b));
                    else if (a.attachedRigidbody != null || b.attachedRigidbody != null) nowContacts.Add((a, b));
                }
            foreach (var (a, b) in nowTriggers.Where(p => !triggers.Contains(p)).ToList()) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
            foreach (var (a, b) in triggers.Where(p => !nowTriggers.Contains(p)).ToList()) { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
            // Only enter and trigger-exit messages are sent: OnTriggerStay, OnCollisionStay and
            // OnCollisionExit never reach scripts here, unlike Unity.
            foreach (var (a, b) in nowContacts.Where(p => !contacts.Contains(p)).ToList())
            {
                Tell(a, "OnCollisionEnter", new Collision { collider = b });
                Tell(b, "OnCollisionEnter", new Collision { collider = a });
            }
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static void Tell(Collider to, string message, object arg)
        {
            if (!to.Live) return;
            foreach (MonoBehaviour m in to.GetComponents<MonoBehaviour>())
                if (m.isActiveAndEnabled) UnityPlayer.Send(m, message, arg);
        }

        /// <summary>
        /// The default mask of -1 includes the Ignore Raycast layer, unlike Unity, whose default
        /// mask leaves that layer out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Every collider box the ray meets within the distance, with point, normal and distance; not those it starts in.
        /// Unity leaves the order undefined; here it is the order in which the colliders were made.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            if (direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin)) continue; // as in Unity, a ray does not see a collider it starts in
                float tMin = 0, tMax = maxDistance;
                int axis = -1; float sign = 0;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = origin[k], d = direction[k], lo = b.min[k], hi = b.max[k];
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    float s = -1;
                    if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                    if (t1 > tMin) { tMin = t1; axis = k; sign = s; }
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) miss = true;
                }
                if (miss) continue;
                Vector3 normal = Vector3.zero;
                if (axis >= 0) normal[axis] = sign;
                hits.Add(new RaycastHit { collider = c, distance = tMin, point = origin + direction * tMin, normal = normal });
            }
            return hits.ToArray();
        }
    }
}
