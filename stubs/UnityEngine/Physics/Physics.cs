// Stands in for UnityEngine.Physics: a small working replacement (ray casts, sphere overlap, trigger/collision messages and push-out over simple volumes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        const float Skin = 0.02f;   // solid pairs this close still count as touching
        const int AllLayers = -1;

        static readonly List<Collider> s_All = new List<Collider>();
        static Dictionary<Pair, Pair> s_Contacts = new Dictionary<Pair, Pair>();

        internal static void Register(Collider c) { s_All.Add(c); }

        // The project's layer collision matrix (Project Settings > Physics): pairs of layers that never meet.
        static readonly bool[,] s_IgnoreLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) // host
        {
            s_IgnoreLayers[layer1, layer2] = ignore;
            s_IgnoreLayers[layer2, layer1] = ignore;
        }

        // ---------------- queries ----------------

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// Unlike Unity's overloads, maxDistance and layerMask have no defaults here and there is
        /// no QueryTriggerInteraction argument; trigger colliders are always hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f) return false;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in s_All)
            {
                if (!c.IsLive || (layerMask & (1 << c.go.m_Layer)) == 0) continue;
                if (RayShape(origin, d, c.WorldShape(), out float t, out Vector3 n) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { m_Collider = c, m_Distance = t, m_Point = origin + d * t, m_Normal = n };
                }
            }
            return found;
        }

        /// <summary>
        /// The layer mask is required here, unlike Unity's default of all layers, and trigger
        /// colliders are always included.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var result = new List<Collider>();
            PhysShape s = PhysShape.Capsule(position, position, radius);
            foreach (Collider c in s_All)
            {
                if (!c.IsLive || (layerMask & (1 << c.go.m_Layer)) == 0) continue;
                if (Separation(s, c.WorldShape(), out _) <= 0f) result.Add(c);
            }
            return result.ToArray();
        }

        // ---------------- the step ----------------

        sealed class Pair
        {
            public Collider a, b;
            public Rigidbody ra, rb;
            public bool trigger;
            public override bool Equals(object o) =>
                o is Pair p && p.trigger == trigger &&
                ((ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b)) || (ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a)));
            public override int GetHashCode() =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b) ^ (trigger ? 1 : 0);
        }

        struct Entry
        {
            public Collider col;
            public Rigidbody rb;
            public bool dynamic;
            public PhysShape shape;
        }

        // Called by the engine loop after each fixed step.
        internal static void Step()
        {
            s_All.RemoveAll(c => c.m_Destroyed || (c.go != null && c.go.m_Destroyed));
            var live = new List<Entry>();
            foreach (Collider c in s_All)
            {
                if (!c.IsLive) continue;
                Rigidbody rb = c.attachedRigidbody;
                live.Add(new Entry { col = c, rb = rb, dynamic = rb != null && rb.IsDynamic, shape = c.WorldShape() });
            }

            var current = new Dictionary<Pair, Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Entry A = live[i], B = live[j];
                    if (ReferenceEquals(A.col.go, B.col.go)) continue;
                    if (A.rb != null && ReferenceEquals(A.rb, B.rb)) continue;
                    if (s_IgnoreLayers[A.col.go.m_Layer, B.col.go.m_Layer]) continue;
                    // Trigger pairs are registered even when neither collider has a Rigidbody,
                    // whereas Unity sends trigger messages only when at least one of the pair has
                    // one.
                    bool trig = A.col.isTrigger || B.col.isTrigger;
                    if (!trig && !A.dynamic && !B.dynamic) continue;
                    float skin = trig ? 0f : Skin;
                    if (A.shape.min.x > B.shape.max.x + skin || B.shape.min.x > A.shape.max.x + skin ||
                        A.shape.min.y > B.shape.max.y + skin || B.shape.min.y > A.shape.max.y + skin ||
                        A.shape.min.z > B.shape.max.z + skin || B.shape.min.z > A.shape.max.z + skin) continue;
                    float d = Separation(A.shape, B.shape, out Vector3 n);
                    if (trig ? d >= 0f : d >= skin) continue;
                    var p = new Pair { a = A.col, b = B.col, ra = A.rb, rb = B.rb, trigger = trig };
                    current[p] = p;
                    if (trig || d >= 0f) continue;
                    // push the dynamic bodies apart along n (which points from B to A)
                    float depth = -d;
                    if (A.dynamic && B.dynamic) { A.rb.Depenetrate(n, depth * 0.5f); B.rb.Depenetrate(-n, depth * 0.5f); }
                    else if (A.dynamic) A.rb.Depenetrate(n, depth);
                    else B.rb.Depenetrate(-n, depth);
                    if (A.dynamic) { A.shape = A.col.WorldShape(); live[i] = A; }
                    if (B.dynamic) { B.shape = B.col.WorldShape(); live[j] = B; }
                }
            }

            Dictionary<Pair, Pair> previous = s_Contacts;
            s_Contacts = current;
            foreach (Pair p in new List<Pair>(current.Keys))
            {
                bool known = previous.ContainsKey(p);
                if (!p.a.IsLive || !p.b.IsLive) { if (!known) current.Remove(p); continue; }
                if (p.trigger)
                {
                    string msg = known ? "OnTriggerStay" : "OnTriggerEnter";
                    Notify(p.a, p.ra, msg, p.b);
                    Notify(p.b, p.rb, msg, p.a);
                }
                else if (!known)
                {
                    // Solid pairs only ever get OnCollisionEnter; unlike Unity, OnCollisionStay
                    // and OnCollisionExit never fire here.
                    Notify(p.a, p.ra, "OnCollisionEnter", new Collision(p.b, p.rb));
                    Notify(p.b, p.rb, "OnCollisionEnter", new Collision(p.a, p.ra));
                }
            }
            foreach (Pair p in previous.Keys)
            {
                if (!p.trigger || current.ContainsKey(p)) continue;
                Notify(p.a, p.ra, "OnTriggerExit", p.b);
                Notify(p.b, p.rb, "OnTriggerExit", p.a);
            }
        }

        // Sends to the collider's object, and to its Rigidbody's object when that is another one.
        static void Notify(Collider self, Rigidbody body, string msg, object arg)
        {
            GameObject g = self.go;
            if (g != null && !g.m_Destroyed && !g.IsAsset) g.SendMessage(msg, arg);
            GameObject bg = body != null ? body.go : null;
            if (bg != null && !ReferenceEquals(bg, g) && !bg.m_Destroyed && !bg.IsAsset) bg.SendMessage(msg, arg);
        }

        // ---------------- geometry ----------------

        // Signed distance between two volumes (negative = depth of penetration); n points from B toward A.
        static float Separation(in PhysShape A, in PhysShape B, out Vector3 n)
        {
            if (A.isBox && B.isBox) return BoxBox(A.min, A.max, B.min, B.max, out n);
            if (!A.isBox && B.isBox) return CapsuleBox(A, B, out n);
            if (A.isBox && !B.isBox) { float d = CapsuleBox(B, A, out Vector3 m); n = -m; return d; }
            ClosestSegSeg(A.a, A.b, B.a, B.b, out Vector3 ca, out Vector3 cb);
            Vector3 diff = ca - cb;
            float dist = diff.magnitude;
            n = dist > 1e-5f ? diff / dist : Vector3.up;
            return dist - A.r - B.r;
        }

        /// <summary>
        /// Boxes are compared as axis-aligned min/max volumes, so a rotated BoxCollider does not
        /// meet others as its oriented shape would in Unity.
        /// </summary>
        static float BoxBox(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, out Vector3 n)
        {
            float ox = MathF.Min(amax.x, bmax.x) - MathF.Max(amin.x, bmin.x);
            float oy = MathF.Min(amax.y, bmax.y) - MathF.Max(amin.y, bmin.y);
            float oz = MathF.Min(amax.z, bmax.z) - MathF.Max(amin.z, bmin.z);
            if (ox > 0f && oy > 0f && oz > 0f)
            {
                Vector3 dc = (amin + amax) - (bmin + bmax);
                if (oy <= ox && oy <= oz) { n = new Vector3(0f, dc.y >= 0f ? 1f : -1f, 0f); return -oy; }
                if (ox <= oz) { n = new Vector3(dc.x >= 0f ? 1f : -1f, 0f, 0f); return -ox; }
                n = new Vector3(0f, 0f, dc.z >= 0f ? 1f : -1f); return -oz;
            }
            n = Vector3.zero;
            float gx = MathF.Max(0f, -ox), gy = MathF.Max(0f, -oy), gz = MathF.Max(0f, -oz);
            return MathF.Sqrt(gx * gx + gy * gy + gz * gz);
        }

        static float CapsuleBox(in PhysShape cap, in PhysShape box, out Vector3 n)
        {
            // alternate projections between the segment and the box converge to the closest points
            Vector3 p = (cap.a + cap.b) * 0.5f, q = p;
            for (int k = 0; k < 16; k++)
            {
                q = Clamp(p, box.min, box.max);
                Vector3 np = ClosestOnSegment(q, cap.a, cap.b);
                if ((np - p).sqrMagnitude < 1e-12f) { p = np; break; }
                p = np;
            }
            q = Clamp(p, box.min, box.max);
            Vector3 diff = p - q;
            float dist = diff.magnitude;
            if (dist > 1e-5f) { n = diff / dist; return dist - cap.r; }
            return BoxBox(cap.min, cap.max, box.min, box.max, out n);
        }

        static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max) =>
            new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        static void ClosestSegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            const float eps = 1e-12f;
            if (a <= eps && e <= eps) { s = 0f; t = 0f; }
            else if (a <= eps) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= eps) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // Ray (unit direction) against a volume; a ray starting inside the volume does not hit it.
        static bool RayShape(Vector3 o, Vector3 d, in PhysShape s, out float t, out Vector3 n)
        {
            n = Vector3.zero;
            t = -1f;
            if (s.isBox)
            {
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1; float sign = 0f;
                for (int i = 0; i < 3; i++)
                {
                    if (MathF.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < s.min[i] || o[i] > s.max[i]) return false;
                        continue;
                    }
                    float t1 = (s.min[i] - o[i]) / d[i], t2 = (s.max[i] - o[i]) / d[i];
                    float sg = -1f;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) return false;
                }
                if (axis < 0 || tmin < 0f) return false;
                t = tmin;
                Vector3 nn = Vector3.zero; nn[axis] = sign; n = nn;
                return true;
            }
            float r = s.r;
            if ((o - ClosestOnSegment(o, s.a, s.b)).sqrMagnitude <= r * r) return false;
            Vector3 ba = s.b - s.a, oa = o - s.a;
            float baba = Vector3.Dot(ba, ba);
            if (baba > 1e-12f)
            {
                float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
                float k2 = baba - bard * bard;
                if (k2 > 1e-9f)
                {
                    float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
                    float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                    float h = k1 * k1 - k2 * k0;
                    if (h < 0f) return false;
                    float tb = (-k1 - MathF.Sqrt(h)) / k2;
                    float y = baoa + tb * bard;
                    if (y > 0f && y < baba) t = tb;
                }
            }
            if (t < 0f)
            {
                float ta = RaySphere(o, d, s.a, r), tb2 = RaySphere(o, d, s.b, r);
                t = ta < 0f ? tb2 : tb2 < 0f ? ta : MathF.Min(ta, tb2);
            }
            if (t < 0f) return false;
            Vector3 hit = o + d * t;
            n = (hit - ClosestOnSegment(hit, s.a, s.b)).normalized;
            return true;
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return -1f; // starts inside
            float h = b * b - cc;
            if (h < 0f) return -1f;
            return -b - MathF.Sqrt(h);
        }
    }
}
