// Stand-in for the engine's physics: colliders with world bounds, queries with layer masks, triggers, rigidbodies and the character controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public PhysicMaterial material, sharedMaterial;
        public float contactOffset = 0.01f;
        protected Collider() { Physics.colliders.Add(this); }
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        internal bool Live => !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        internal bool Dynamic => (attachedRigidbody != null && !attachedRigidbody.isKinematic) || this is CharacterController;
        /// <summary>Local centre and size of the oriented box that stands for this shape.</summary>
        internal abstract void Shape(out Vector3 center, out Vector3 size);
        internal virtual bool IsSphere => false;
        internal float WorldRadius { get { Shape(out _, out Vector3 s); Vector3 l = transform.lossyScale; return s.x * 0.5f * Mathf.Max(Mathf.Abs(l.x), Mathf.Max(Mathf.Abs(l.y), Mathf.Abs(l.z))); } }
        internal virtual Quaternion Orientation => transform.rotation;
        internal Vector3 WorldCenter { get { Shape(out Vector3 c, out _); return transform.TransformPoint(c); } }
        internal Vector3 WorldHalfExtents { get { Shape(out _, out Vector3 s); Vector3 l = transform.lossyScale; return new Vector3(Mathf.Abs(s.x * l.x), Mathf.Abs(s.y * l.y), Mathf.Abs(s.z * l.z)) * 0.5f; } }
        public Bounds bounds
        {
            get
            {
                if (IsSphere) { float r = WorldRadius; return new Bounds(WorldCenter, Vector3.one * 2 * r); }
                Vector3 e = WorldHalfExtents; Quaternion q = Orientation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(WorldCenter, ext * 2);
            }
        }
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsSphere) { Vector3 d = p - WorldCenter; float r = WorldRadius; return d.sqrMagnitude <= r * r ? p : WorldCenter + d.normalized * r; }
            Quaternion q = Orientation; Vector3 e = WorldHalfExtents, l = Quaternion.Inverse(q) * (p - WorldCenter);
            l = new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
            return WorldCenter + q * l;
        }
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Physics.Cast(this, ray.origin, ray.direction, maxDistance, 0, out hit);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2; }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
        internal override void Shape(out Vector3 c, out Vector3 s)
        {
            c = center; float h = Mathf.Max(height, radius * 2);
            s = direction == 0 ? new Vector3(h, radius * 2, radius * 2) : direction == 2 ? new Vector3(radius * 2, radius * 2, h) : new Vector3(radius * 2, h, radius * 2);
        }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh; public bool convex;
        internal override void Shape(out Vector3 c, out Vector3 s)
        {
            Mesh m = sharedMesh ?? gameObject.GetComponent<MeshFilter>()?.sharedMesh;
            c = m != null ? m.bounds.center : Vector3.zero; s = m != null ? m.bounds.size : Vector3.one;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public CharacterController controller { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public class CharacterController : Collider
    {
        public Vector3 center; public float radius = 0.5f, height = 2, slopeLimit = 45, stepOffset = 0.3f, skinWidth = 0.08f, minMoveDistance;
        public bool detectCollisions = true, enableOverlapRecovery = true;
        // The controller's capsule stays upright whatever way the player turns, as the engine's does.
        internal override Quaternion Orientation => Quaternion.identity;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2); }

        /// <summary>
        /// Unity ignores the y part of speed in SimpleMove. Here it is kept and added to a single
        /// frame's worth of gravity.
        /// </summary>
        public bool SimpleMove(Vector3 speed) { Move((speed + Physics.gravity * Time.deltaTime) * Time.deltaTime); return isGrounded; }
        /// <summary>
        /// The move here goes axis by axis against the colliders' world bounds and stops on a
        /// blocked axis, instead of sliding along the surface as Unity's controller does.
        /// slopeLimit, skinWidth and minMoveDistance are never read.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            if (enabled)
            {
                if (enableOverlapRecovery) Physics.Recover(this, transform);
                // A long move goes in steps no longer than the radius, so that a fast fall meets a block on its way.
                int steps = Mathf.Max(1, Mathf.CeilToInt(motion.magnitude / Mathf.Max(radius, 0.01f)));
                var blocked = new bool[3];
                for (int i = 0; i < steps; i++)
                    for (int axis = 0; axis < 3; axis++)
                    {
                        int a = axis == 0 ? 0 : axis == 1 ? 2 : 1;
                        float m = motion[a] / steps;
                        if (m == 0 || blocked[a]) continue;
                        Vector3 before = transform.position, step = Vector3.zero; step[a] = m;
                        transform.position = before + step;
                        Collider blocker = Physics.Blocking(this);
                        if (blocker == null) continue;
                        if (a != 1 && stepOffset > 0)
                        {
                            transform.position = before + step + Vector3.up * stepOffset;
                            if (Physics.Blocking(this) == null) { Settle(before.y); continue; }
                        }
                        transform.position = before + step;
                        Resolve(blocker, a, m);
                        blocked[a] = true;
                        flags |= a == 1 ? (m < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                        Vector3 n = Vector3.zero; n[a] = -Mathf.Sign(m);
                        var hit = new ControllerColliderHit { collider = blocker, controller = this, point = ClosestPoint(blocker.bounds.center), normal = n, moveDirection = motion.normalized, moveLength = motion.magnitude };
                        foreach (Component c in gameObject.components.ToArray()) if (c is MonoBehaviour) Engine.Send(c, "OnControllerColliderHit", hit);
                    }
            }
            else transform.position = start + motion;
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        void Settle(float floor)
        {
            for (int i = 0; i < 8 && transform.position.y - floor > 0.01f; i++)
            {
                Vector3 p = transform.position; transform.position = p + Vector3.down * (p.y - floor) * 0.5f;
                if (Physics.Blocking(this) != null) { transform.position = p; break; }
            }
        }

        void Resolve(Collider blocker, int a, float m)
        {
            Bounds mine = bounds, other = blocker.bounds;
            Vector3 p = transform.position;
            p[a] += m > 0 ? other.min[a] - mine.max[a] - 0.001f : other.max[a] - mine.min[a] + 0.001f;
            if (Mathf.Abs(p[a] - transform.position[a]) > Mathf.Abs(m)) p[a] = transform.position[a] - m;
            transform.position = p;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepThreshold = 0.005f;
        public bool useGravity = true, isKinematic, detectCollisions = true, freezeRotation;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        internal bool sleeping;
        public Vector3 linearVelocity { get { return velocity; } set { velocity = value; } }
        public float linearDamping { get { return drag; } set { drag = value; } }
        public float angularDamping { get { return angularDrag; } set { angularDrag = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        /// <summary>
        /// Velocity changes at once in this stub, so reading velocity right after the call already
        /// shows the force. Unity applies added forces during the next physics step.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            sleeping = false;
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? f * dt / mass : mode == ForceMode.Acceleration ? f * dt : mode == ForceMode.Impulse ? f / mass : f;
        }
        /// <summary>
        /// The position is ignored, so no torque results. Unity also turns the body when the force
        /// acts away from its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 pos) => AddForce(f, ForceMode.Force);
        public void AddForceAtPosition(Vector3 f, Vector3 pos, ForceMode mode) => AddForce(f, mode);
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
        /// <summary>
        /// The mode is ignored and the torque is divided by mass alone, where Unity uses the mode
        /// and the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += t / mass; }
        public void AddExplosionForce(float force, Vector3 pos, float radius, float up = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - pos;
            // The upward amount is added here as a straight upward vector. Unity instead moves the
            // explosion centre down by that amount, which tilts the push.
            if (d.magnitude <= radius) AddForce(d.normalized * force * (1 - d.magnitude / radius) + Vector3.up * up, mode);
        }
        /// <summary>
        /// The transform moves at once here, while Unity moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
    }

    public class Joint : Component { public Rigidbody connectedBody; public float breakForce = float.PositiveInfinity; }
    public class SpringJoint : Joint { public float spring = 10, damper = 0.2f, minDistance, maxDistance; }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
        public T GetComponent<T>() => collider.GetComponent<T>();
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }
        public static bool autoSyncTransforms { get; set; } = true;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { if (ignore) { ignoredLayers.Add((a, b)); ignoredLayers.Add((b, a)); } else { ignoredLayers.Remove((a, b)); ignoredLayers.Remove((b, a)); } }
        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        public static void IgnoreCollision(Collider a, Collider b) { ignoredPairs.Add((a, b)); ignoredPairs.Add((b, a)); }
        /// <summary>
        /// Empty in this stub, since every query reads the transforms directly.
        /// </summary>
        public static void SyncTransforms() { }

        static IEnumerable<Collider> Live(int mask, QueryTriggerInteraction q)
        {
            colliders.RemoveAll(c => c.destroyed);
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in colliders.ToArray())
                if (c.Live && (mask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        internal static bool Cast(Collider c, Vector3 origin, Vector3 dir, float max, float radius, out RaycastHit hit)
        {
            hit = default;
            dir = dir.normalized;
            if (dir == Vector3.zero) return false;
            float t; Vector3 n;
            if (c.IsSphere)
            {
                Vector3 oc = origin - c.WorldCenter; float r = c.WorldRadius + radius;
                float b = Vector3.Dot(oc, dir), cc = oc.sqrMagnitude - r * r;
                if (cc < 0) { if (!queriesHitBackfaces || radius > 0) return false; t = 0; n = -dir; }
                else
                {
                    float disc = b * b - cc; if (disc < 0) return false;
                    t = -b - Mathf.Sqrt(disc); if (t < 0) return false;
                    n = (origin + dir * t - c.WorldCenter).normalized;
                }
            }
            else
            {
                Quaternion q = c.Orientation, iq = Quaternion.Inverse(q);
                Vector3 e = c.WorldHalfExtents + Vector3.one * radius;
                Vector3 o = iq * (origin - c.WorldCenter), d = iq * dir;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 1;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -e[i] || o[i] > e[i]) return false; continue; }
                    float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                    float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                    if (near > tmin) { tmin = near; axis = i; sign = d[i] > 0 ? -1 : 1; }
                    tmax = Mathf.Min(tmax, far);
                }
                if (tmin > tmax || tmax < 0) return false;
                if (tmin < 0) { if (!queriesHitBackfaces || radius > 0) return false; tmin = 0; }
                t = tmin; Vector3 ln = Vector3.zero; ln[axis] = sign; n = q * ln;
            }
            if (t > max) return false;
            hit = new RaycastHit { collider = c, distance = t, normal = n, point = origin + dir * t - n * radius };
            return true;
        }

        static List<RaycastHit> CastAll(Vector3 origin, Vector3 dir, float max, float radius, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(mask, q)) if (Cast(c, origin, dir, max, radius, out RaycastHit h)) hits.Add(h);
            return hits;
        }
        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default;
            if (hits.Count == 0) return false;
            hit = hits.OrderBy(h => h.distance).First();
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 dir, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(origin, dir, out _, max, mask, q);
        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => First(CastAll(origin, dir, max, 0, mask, q), out hit);
        public static bool Raycast(Ray ray, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray.origin, ray.direction, out _, max, mask, q);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray.origin, ray.direction, out hit, max, mask, q);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => CastAll(origin, dir, max, 0, mask, q).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastAll(ray.origin, ray.direction, max, mask, q);
        public static bool Linecast(Vector3 a, Vector3 b, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(a, b - a, out _, (b - a).magnitude, mask, q);
        public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(a, b - a, out hit, (b - a).magnitude, mask, q);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 dir, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => First(CastAll(origin, dir, max, radius, mask, q), out hit);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCast(ray.origin, radius, ray.direction, out hit, max, mask, q);
        public static bool SphereCast(Ray ray, float radius, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCast(ray.origin, radius, ray.direction, out _, max, mask, q);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 dir, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => CastAll(origin, dir, max, radius, mask, q).ToArray();
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => SphereCastAll(ray.origin, radius, ray.direction, max, mask, q);
        /// <summary>
        /// Three sphere casts, from each end and from the middle, stand in for the swept capsule
        /// that Unity casts, so a thin collider lying between them can be missed.
        /// </summary>
        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 dir, out RaycastHit hit, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => First(CastAll(p1, dir, max, radius, mask, q).Concat(CastAll(p2, dir, max, radius, mask, q)).Concat(CastAll((p1 + p2) * 0.5f, dir, max, radius, mask, q)).ToList(), out hit);
        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 dir, float max = float.PositiveInfinity, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => CapsuleCast(p1, p2, radius, dir, out _, max, mask, q);

        static bool SphereTouches(Collider c, Vector3 p, float r) => (c.ClosestPoint(p) - p).sqrMagnitude <= r * r;
        public static Collider[] OverlapSphere(Vector3 p, float r, int mask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Live(mask, q).Where(c => SphereTouches(c, p, r)).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 p, float r, Collider[] results, int mask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] all = OverlapSphere(p, r, mask, q); int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n); return n;
        }
        public static bool CheckSphere(Vector3 p, float r, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => OverlapSphere(p, r, mask, q).Length > 0;
        public static bool CheckCapsule(Vector3 a, Vector3 b, float r, int mask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            for (int i = 0; i <= 4; i++) if (CheckSphere(Vector3.Lerp(a, b, i / 4f), r, mask, q)) return true;
            return false;
        }
        /// <summary>
        /// The orientation is ignored here and the test compares axis-aligned bounds. Unity tests
        /// the rotated box against each collider's real shape.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int mask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Bounds(center, halfExtents * 2);
            return Live(mask, q).Where(c => c.bounds.Intersects(box)).ToArray();
        }
        public static Collider[] OverlapCapsule(Vector3 a, Vector3 b, float r, int mask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Enumerable.Range(0, 5).SelectMany(i => OverlapSphere(Vector3.Lerp(a, b, i / 4f), r, mask, q)).Distinct().ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            if (a.IsSphere) return SphereTouches(b, a.WorldCenter, a.WorldRadius);
            if (b.IsSphere) return SphereTouches(a, b.WorldCenter, b.WorldRadius);
            return a.bounds.Intersects(b.bounds);
        }

        /// <summary>The first solid collider that the given one overlaps, the way a move would be blocked.</summary>
        internal static Collider Blocking(Collider self, bool staticOnly = false)
        {
            Bounds mine = Inner(self);
            foreach (Collider c in Live(AllLayers, QueryTriggerInteraction.Ignore))
                if (c != self && !(staticOnly && c.Dynamic) && !c.transform.IsChildOf(self.transform) && !ignoredLayers.Contains((self.gameObject.layer, c.gameObject.layer)) && c.bounds.Intersects(mine) && !ignoredPairs.Contains((self, c)) && (c.IsSphere ? SphereTouches(self, c.WorldCenter, c.WorldRadius) : true))
                    return c;
            return null;
        }

        /// <summary>The collider's bounds a little inside, so that touching another collider is not overlapping it.</summary>
        static Bounds Inner(Collider c)
        {
            Bounds b = c.bounds;
            b.extents -= Vector3.one * 0.001f;
            return b;
        }

        /// <summary>Pushes a controller or a body (moved: its transform) out of the static colliders it starts inside, the shortest way out of each.</summary>
        internal static void Recover(Collider self, Transform moved)
        {
            Collider other;
            for (int i = 0; i < 4 && (other = Blocking(self, true)) != null; i++)
            {
                Bounds mine = self.bounds, theirs = other.bounds;
                Vector3 push = Vector3.zero;
                float shortest = float.MaxValue;
                for (int a = 0; a < 3; a++)
                {
                    float up = theirs.max[a] - mine.min[a], down = mine.max[a] - theirs.min[a];
                    if (up < shortest) { shortest = up; push = Vector3.zero; push[a] = up + 0.001f; }
                    if (down < shortest) { shortest = down; push = Vector3.zero; push[a] = -down - 0.001f; }
                }
                moved.position += push;
            }
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.FindObjects(typeof(Rigidbody), false).Cast<Rigidbody>().ToList())
            {
                if (rb.isKinematic || rb.sleeping) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= 1f / (1f + rb.drag * dt);
                Vector3 v = rb.velocity;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                Collider own = rb.GetComponentInChildren<Collider>();
                for (int a = 0; a < 3; a++)
                {
                    if (v[a] == 0) continue;
                    Vector3 before = rb.transform.position, step = Vector3.zero; step[a] = v[a] * dt;
                    rb.transform.position = before + step;
                    Collider blocker = own != null && !own.isTrigger ? Blocking(own) : null;
                    if (blocker == null) continue;
                    rb.transform.position = before;
                    // As the engine does: a body that started the step inside a wall or the ground is pushed out of it, one inside another
                    // body moves on out of it, and one that meets a body pushes it, instead of hanging there.
                    bool inside = blocker.bounds.Intersects(Inner(own));
                    if (inside && !blocker.Dynamic) Recover(own, rb.transform);
                    else if (inside)
                    {
                        rb.transform.position = before + step;
                        if (Blocking(own, true) != null) { rb.transform.position = before; v[a] = 0; }
                    }
                    else
                    {
                        if (blocker.attachedRigidbody is Rigidbody body && !body.isKinematic && Mathf.Abs(body.velocity[a]) < Mathf.Abs(v[a])) { Vector3 pushed = body.velocity; pushed[a] = v[a]; body.velocity = pushed; }
                        v[a] = 0;
                    }
                }
                rb.velocity = v;
                // Any rotation-freeze bit stops all rotation here, where Unity freezes each axis
                // on its own. angularDrag and maxAngularVelocity are never applied.
                if (rb.angularVelocity.sqrMagnitude > 0 && (rb.constraints & RigidbodyConstraints.FreezeRotation) == 0 && !rb.freezeRotation)
                    rb.transform.rotation = Quaternion.Euler(rb.angularVelocity * Mathf.Rad2Deg * dt) * rb.transform.rotation;
            }
            SyncTriggers();
        }

        /// <summary>Sends trigger and collision messages to both sides of each pair that started, kept or stopped touching.</summary>
        static void SyncTriggers()
        {
            colliders.RemoveAll(c => c.destroyed);
            var now = new HashSet<(Collider, Collider)>();
            Collider[] live = colliders.Where(c => c.Live).ToArray();
            // Bodies and bounds once a step: looking them up for every pair made large scenes slow.
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var box = live.ToDictionary(c => c, c => c.bounds);
            foreach (Collider a in live.Where(c => body[c] != null || c is CharacterController))
            {
                Bounds ab = box[a]; ab.extents += Vector3.one * 0.01f;
                foreach (Collider b in live)
                {
                    if (a == b || !box[b].Intersects(ab)) continue;
                    if (((body[b] != null || b is CharacterController) && b.id < a.id) || !(a.isTrigger || b.isTrigger) && !(body[a] != null || body[b] != null)) continue;
                    if (body[a] != null && body[a] == body[b]) continue;
                    if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (a.isTrigger || b.isTrigger ? Overlap(a, b) : true) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach (var p in now) Notify(p, touching.Contains(p) ? "Stay" : "Enter");
            foreach (var p in touching) if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Notify(p, "Exit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            // The Collision passed here holds only the other collider: relativeVelocity stays zero
            // and there are no contact points, unlike Unity's.
            SendTo(p.a, message, trigger ? p.b : (object)new Collision { collider = p.b });
            SendTo(p.b, message, trigger ? p.a : (object)new Collision { collider = p.a });
        }

        static void SendTo(Collider c, string message, object arg)
        {
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component m in go.components.ToArray())
                    if (m is MonoBehaviour mb && mb.isActiveAndEnabled && Engine.HasMethod(mb, message)) Engine.Send(mb, message, arg);
        }
    }

    /// <summary>
    /// No 2D physics runs in this stub. These classes only hold their fields, and 2D bodies never
    /// move or collide.
    /// </summary>
    public abstract class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one, offset; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; public Vector2 offset; }
    public class Rigidbody2D : Component { public Vector2 velocity; public float gravityScale = 1; public bool isKinematic; }
}
