// Stands in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, Collision, RaycastHit and Rigidbody: a small working replacement (simple volumes, straight integration).
using System;

namespace UnityEngine
{
    // A collider's world volume: an axis-aligned box, or a capsule (segment a-b with radius r; a sphere when a == b).
    internal struct PhysShape
    {
        public bool isBox;
        public Vector3 min, max;
        public Vector3 a, b;
        public float r;

        internal static PhysShape Box(Vector3 c, Vector3 ext) =>
            new PhysShape { isBox = true, min = c - ext, max = c + ext, a = c, b = c };

        internal static PhysShape Capsule(Vector3 a, Vector3 b, float r)
        {
            var rr = new Vector3(r, r, r);
            return new PhysShape
            {
                isBox = false, a = a, b = b, r = r,
                min = new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z)) - rr,
                max = new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z)) + rr,
            };
        }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public Collider() { Physics.Register(this); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        // The Rigidbody on this object or the nearest parent, as Unity attaches it.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    var rb = t.go.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool IsLive => !m_Destroyed && m_Enabled && go != null && go.Live;

        internal virtual PhysShape WorldShape() => PhysShape.Box(transform.position, Vector3.zero);

        internal static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero; // host
        public Vector3 size = Vector3.one;    // host

        internal override PhysShape WorldShape()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 h = Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f;
            Vector3 rx = Abs(q * Vector3.right), ry = Abs(q * Vector3.up), rz = Abs(q * Vector3.forward);
            // A rotated box becomes the axis-aligned box that encloses it, so it is larger than
            // the real box; Unity keeps the oriented box.
            Vector3 ext = rx * h.x + ry * h.y + rz * h.z;
            return PhysShape.Box(t.TransformPoint(center), ext);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero; // host
        public float radius = 0.5f;           // host

        internal override PhysShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            Vector3 c = t.TransformPoint(center);
            return PhysShape.Capsule(c, c, radius * MathF.Max(s.x, MathF.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero; // host
        public float radius = 0.5f;           // host
        public float height = 2f;             // host
        public int direction = 1;             // host: 0 = X, 1 = Y, 2 = Z

        internal override PhysShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float sa = s[direction < 0 || direction > 2 ? 1 : direction];
            float sr = direction == 0 ? MathF.Max(s.y, s.z) : direction == 2 ? MathF.Max(s.x, s.y) : MathF.Max(s.x, s.z);
            float r = radius * sr;
            float half = MathF.Max(height * sa * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(center);
            Vector3 w = t.rotation * axis;
            return PhysShape.Capsule(c - w * half, c + w * half, r);
        }
    }

    public class Collision
    {
        readonly Collider m_Collider;
        readonly Rigidbody m_Rigidbody;

        internal Collision(Collider other, Rigidbody otherBody) { m_Collider = other; m_Rigidbody = otherBody; }

        public Collider collider => m_Collider;
        public Transform transform => m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform;
        public GameObject gameObject => transform.gameObject;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float mass = 1f;          // host
        public float drag = 0f;          // host
        bool m_UseGravity = true;
        bool m_IsKinematic;

        [NonSerialized] Vector3 m_Velocity;
        [NonSerialized] Vector3 m_AngularVelocity;
        [NonSerialized] Vector3 m_Force;     // summed Force-mode forces, applied at the next step
        [NonSerialized] Vector3 m_DeltaV;    // summed impulses as velocity changes
        [NonSerialized] bool m_HasMovePos, m_HasMoveRot;
        [NonSerialized] Vector3 m_MovePos;
        [NonSerialized] Quaternion m_MoveRot;

        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; } // host
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force / m; break;
                case ForceMode.Acceleration: m_Force += force; break;
                case ForceMode.Impulse: m_DeltaV += force / m; break;
                default: m_DeltaV += force; break;
            }
        }

        public void MovePosition(Vector3 position) { m_MovePos = position; m_HasMovePos = true; }
        public void MoveRotation(Quaternion rot) { m_MoveRot = rot; m_HasMoveRot = true; }

        internal bool IsDynamic => !m_IsKinematic && !m_Destroyed;

        internal override void EngineFixedUpdate()
        {
            float dt = Time.deltaTime;
            Transform t = transform;
            if (m_HasMovePos) { t.position = m_MovePos; m_HasMovePos = false; }
            if (m_HasMoveRot) { t.rotation = m_MoveRot; m_HasMoveRot = false; }
            if (m_IsKinematic) { m_Force = Vector3.zero; m_DeltaV = Vector3.zero; return; }
            if (dt <= 0f) return;
            Vector3 v = m_Velocity + m_DeltaV + m_Force * dt;
            if (m_UseGravity) v += Physics.Gravity * dt;
            if (drag > 0f) v *= Mathf.Clamp01(1f - drag * dt);
            m_Velocity = v;
            m_Force = Vector3.zero; m_DeltaV = Vector3.zero;
            if (v.sqrMagnitude > 0f) t.position = t.position + v * dt;
            // Spin keeps its rate here, with no damping and no cap, unlike Unity, which applies an
            // angular drag of 0.05 and limits spin to 7 rad/s by default.
            float w = m_AngularVelocity.magnitude;
            if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity) * t.rotation;
        }

        // Pushes the body out of a contact and drops its speed into the surface.
        internal void Depenetrate(Vector3 normal, float depth)
        {
            Transform t = transform;
            t.position = t.position + normal * depth;
            float vn = Vector3.Dot(m_Velocity, normal);
            if (vn < 0f) m_Velocity -= normal * vn;
            if (normal.y > 0.5f)
            {
                // resting on a surface: sliding slows down as with Unity's default friction (0.6)
                Vector3 tangent = m_Velocity - normal * Vector3.Dot(m_Velocity, normal);
                float speed = tangent.magnitude;
                if (speed > 0f)
                    m_Velocity -= tangent * (MathF.Min(speed, 0.6f * 9.81f * normal.y * Time.deltaTime) / speed);
            }
        }
    }
}
