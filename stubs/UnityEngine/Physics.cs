// Stand-in for Unity's physics, plain: colliders are axis-aligned boxes in world space (a sphere or a
// controller by its enclosing box), ray casts hit the nearest one, CharacterController.Move stops on
// solid colliders and reports the hit, rigidbodies fall under gravity and take forces, and trigger
// enter/exit messages are sent when a body's collider and a trigger start or stop overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    internal struct Box
    {
        public Vector3 min, max;
        public Box(Vector3 center, Vector3 half) { min = center - half; max = center + half; }
        public bool Overlaps(Box b, float eps = 0f)
        {
            return min.x < b.max.x - eps && max.x > b.min.x + eps && min.y < b.max.y - eps && max.y > b.min.y + eps
                && min.z < b.max.z - eps && max.z > b.min.z + eps;
        }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual Box WorldBox { get { return new Box(transform.position, Vector3.one * 0.5f); } }
        internal bool Active { get { return m_Enabled && !m_destroyed && m_go.IsLive; } }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Box WorldBox { get { return new Box(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Box WorldBox
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return new Box(transform.TransformPoint(center), Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z)));
            }
        }
    }

    public struct ControllerColliderHit
    {
        internal Collider m_Collider;
        internal CharacterController m_Controller;
        internal Vector3 m_Normal, m_Point, m_MoveDirection;
        public Collider collider { get { return m_Collider; } }
        public CharacterController controller { get { return m_Controller; } }
        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Transform transform { get { return m_Collider.transform; } }
        public Vector3 normal { get { return m_Normal; } }
        public Vector3 point { get { return m_Point; } }
        public Vector3 moveDirection { get { return m_MoveDirection; } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        bool m_Grounded;
        public bool isGrounded { get { return m_Grounded; } }

        internal override Box WorldBox { get { return BoxAt(transform.position); } }
        Box BoxAt(Vector3 pos) { return new Box(pos + transform.rotation * center, new Vector3(radius, height * 0.5f, radius)); }

        /// <summary>Moves by the motion, stopping on solid colliders axis by axis; each contact is reported during the call.</summary>
        public void Move(Vector3 motion)
        {
            // Unity's Move returns CollisionFlags telling which sides were hit, but this stub
            // returns nothing, so callers learn of contacts only through isGrounded and
            // OnControllerColliderHit.
            if (!enabled || !m_go.IsLive) return;
            m_Grounded = false;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            Vector3 pos = transform.position;
            List<Collider> solids = Physics.Solids(this);
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = axis == 0 ? motion.x : axis == 1 ? motion.y : motion.z;
                if (d == 0f) continue;
                Vector3 step = pos;
                Set(ref step, axis, Get(step, axis) + d);
                Box mine = BoxAt(step);
                foreach (Collider c in solids)
                {
                    Box other = c.WorldBox;
                    if (!mine.Overlaps(other, 1e-4f)) continue;
                    Box before = BoxAt(pos);
                    float limit;
                    Vector3 n = Vector3.zero;
                    if (d > 0) { limit = Get(other.min, axis) - (Get(before.max, axis) - Get(pos, axis)); Set(ref n, axis, -1f); if (Get(step, axis) > limit) Set(ref step, axis, Math.Max(limit, Get(pos, axis))); }
                    else
                    {
                        limit = Get(other.max, axis) - (Get(before.min, axis) - Get(pos, axis)); Set(ref n, axis, 1f);
                        // Sunk a little into what is below (it rose under us): stand on it again.
                        bool lift = axis == 1 && limit - Get(pos, axis) <= 0.5f;
                        if (Get(step, axis) < limit) Set(ref step, axis, lift ? limit : Math.Min(limit, Get(pos, axis)));
                    }
                    if (axis == 1 && d < 0) m_Grounded = true;
                    hits.Add(new ControllerColliderHit { m_Collider = c, m_Controller = this, m_Normal = n, m_Point = step, m_MoveDirection = motion.normalized });
                    mine = BoxAt(step);
                }
                pos = step;
            }
            transform.position = pos;
            foreach (ControllerColliderHit h in hits)
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    if (!mb.m_destroyed) Engine.CallMessage(mb, "OnControllerColliderHit", h);
        }

        static float Get(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
        static void Set(ref Vector3 v, int a, float f) { if (a == 0) v.x = f; else if (a == 1) v.y = f; else v.z = f; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        /// <summary>
        /// The position is ignored and only linear velocity changes, whereas Unity also adds the
        /// torque that comes from applying the force off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
        /// <summary>
        /// The torque is divided by mass, where Unity scales it by the body's inertia tensor, so
        /// spin rates differ from the engine's for the same torque.
        /// </summary>
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }

        /// <summary>
        /// Bodies move through other colliders with no contact response, unlike Unity, which stops
        /// and pushes them apart on impact.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f) transform.rotation = Quaternion.Euler(angularVelocity * (dt * 57.29578f)) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;
        internal Vector3 m_Point;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public float distance { get { return m_Distance; } }
        public Vector3 point { get { return m_Point; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        internal static void ResetState() { s_touching.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

        static IEnumerable<Collider> All() { return Engine.LiveComponents<Collider>(); }

        internal static List<Collider> Solids(CharacterController self)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in All())
                if (c.enabled && !c.isTrigger && c != self && !c.transform.IsChildOf(self.transform)) list.Add(c);
            return list;
        }

        static bool HasBody(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            foreach (Rigidbody rb in Engine.LiveComponents<Rigidbody>()) rb.Integrate(dt);
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in All()) if (c.enabled) colliders.Add(c);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders)
            {
                if (!HasBody(a)) continue;
                Box ab = a.WorldBox;
                foreach (Collider b in colliders)
                {
                    // Pairs where neither collider is a trigger get no message at all, whereas
                    // Unity sends OnCollisionEnter, OnCollisionStay and OnCollisionExit for such
                    // contacts.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (HasBody(b) && b.GetHashCode() < a.GetHashCode()) continue;
                    if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    if (ab.Overlaps(b.WorldBox)) now.Add((a, b));
                }
            }
            // Only enter and exit are sent, and Unity's per-step OnTriggerStay for pairs that stay
            // overlapping is never called.
            foreach (var p in now)
                if (!s_touching.Contains(p)) Send(p, "OnTriggerEnter");
            foreach (var p in s_touching)
                if (!now.Contains(p) && p.Item1.Active && p.Item2.Active) Send(p, "OnTriggerExit");
            s_touching.Clear();
            s_touching.UnionWith(now);
        }

        static void Send((Collider, Collider) p, string message)
        {
            foreach (MonoBehaviour mb in p.Item1.GetComponents<MonoBehaviour>())
                if (p.Item1.Active && p.Item2.Active) Engine.CallMessage(mb, message, p.Item2);
            foreach (MonoBehaviour mb in p.Item2.GetComponents<MonoBehaviour>())
                if (p.Item1.Active && p.Item2.Active) Engine.CallMessage(mb, message, p.Item1);
        }

        static bool Hit(Box b, Vector3 o, Vector3 d, float max, out float t)
        {
            float tmin = 0f, tmax = max;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // A ray that starts inside a box reports a hit at distance 0 here, whereas Unity does
            // not detect colliders that contain the ray origin.
            t = tmin;
            return true;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider c in All())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Hit(c.WorldBox, origin, d, maxDistance, out float t))
                    hits.Add(new RaycastHit { m_Collider = c, m_Distance = t, m_Point = origin + d * t });
            }
            // Hits are sorted nearest first, while Unity's RaycastAll returns them in no
            // particular order.
            hits.Sort((x, y) => x.m_Distance.CompareTo(y.m_Distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;
        }
    }
}
