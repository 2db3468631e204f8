// Stand-in for the Unity engine: plain physics. Colliders are boxes in world space; bodies move by their
// velocity, and the one collision response sets a body that moves down into a collider on its top.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public Transform transform { get { return collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalHalfSize { get { return Vector3.zero; } }

        /// <summary>
        /// World bounds here are the local center carried through the transform plus the half size
        /// scaled by lossy scale, so a rotated box keeps an axis-aligned footprint, unlike Unity,
        /// where a BoxCollider turns with its transform.
        /// </summary>
        internal Vector3 Min { get { return transform.TransformPoint(LocalCenter) - HalfSize; } }
        internal Vector3 Max { get { return transform.TransformPoint(LocalCenter) + HalfSize; } }

        Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalHalfSize, transform.lossyScale);
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalHalfSize { get { return size / 2f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// A sphere is handled as the cube around it, edge twice the radius, for raycasts, overlaps
        /// and contacts alike; Unity tests a true sphere, so at the corners this stub can hit or
        /// touch where Unity would miss.
        /// </summary>
        internal override Vector3 LocalHalfSize { get { return Vector3.one * radius; } }
    }

    /// <summary>Takes part in nothing but its own ground check.</summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>A collider lies under the wheel within its radius.</summary>
        public bool isGrounded
        {
            get { return Physics.Cast(transform.position, -Vector3.up, radius + 0.01f, Physics.DefaultRaycastLayers, out RaycastHit hit); }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// angularVelocity and centerOfMass are stored, but Step never reads them, so a body here
        /// never turns by itself, unlike Unity, which rotates it by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        Vector3? moveTarget;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 position) { moveTarget = position; }

        internal void Step(float dt)
        {
            Vector3 before = position;
            Vector3 after = moveTarget ?? before;
            moveTarget = null;
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * dt;
                ConstantForce constant = GetComponent<ConstantForce>();
                if (constant != null) velocity += constant.force * dt;
                velocity *= Mathf.Clamp01(1f - drag * dt);
                after += velocity * dt;
            }
            position = after;
            if (!isKinematic && after.y < before.y) Land(before.y - after.y);
        }

        /// <summary>Sets the body on top of a collider it moved down into; it loses its downward speed.</summary>
        void Land(float fall)
        {
            List<Collider> solid = Physics.Colliders().Where(c => !c.isTrigger).ToList();
            foreach (Collider own in solid.Where(c => c.attachedRigidbody == this).ToList())
            {
                foreach (Collider other in solid.Where(c => c.attachedRigidbody != this))
                {
                    float lift = other.Max.y - own.Min.y;
                    if (lift > 0f && lift <= fall + 0.05f && Physics.Overlap(own, other, 0f) && !Physics.Ignored(own, other))
                    {
                        position += Vector3.up * lift;
                        velocity.y = Math.Max(0f, velocity.y);
                    }
                }
            }
        }
    }

    /// <summary>A force added to its body's velocity every physics step.</summary>
    public class ConstantForce : Component
    {
        public Vector3 force;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Internal here, so code outside this assembly cannot read or change gravity, unlike
        /// Unity, where Physics.gravity is a public property.
        /// </summary>
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static bool[,] ignoredLayers = new bool[32, 32];
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        /// <summary>The host's collision matrix: colliders on these layers never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction.normalized, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(start, (end - start).normalized, (end - start).magnitude, layerMask, out hitInfo);
        }

        internal static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is WheelCollider));
        }

        internal static bool Ignored(Collider a, Collider b) { return ignoredLayers[a.gameObject.layer, b.gameObject.layer]; }

        /// <summary>The nearest hit on an enabled collider; a ray that starts inside a box does not hit it.</summary>
        internal static bool Cast(Vector3 origin, Vector3 dir, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 min = c.Min, max = c.Max;
                float[] lo = { min.x, min.y, min.z };
                float[] hi = { max.x, max.y, max.z };
                if (Enumerable.Range(0, 3).All(k => o[k] > lo[k] && o[k] < hi[k])) continue;
                float enter = 0f, exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Math.Abs(d[k]) < 1e-8f)
                    {
                        miss = o[k] < lo[k] || o[k] > hi[k];
                        continue;
                    }
                    float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 >= enter) { enter = t1; axis = k; }
                    exit = Math.Min(exit, t2);
                    miss = enter > exit;
                }
                if (miss || axis < 0 || enter > maxDistance || enter >= hit.distance) continue;
                float[] n = new float[3];
                n[axis] = d[axis] > 0f ? -1f : 1f;
                hit = new RaycastHit { point = origin + dir * enter, normal = new Vector3(n[0], n[1], n[2]), distance = enter, collider = c };
            }
            return hit.collider != null;
        }

        internal static bool Overlap(Collider a, Collider b, float tolerance)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x <= bmax.x + tolerance && amax.x >= bmin.x - tolerance
                && amin.y <= bmax.y + tolerance && amax.y >= bmin.y - tolerance
                && amin.z <= bmax.z + tolerance && amax.z >= bmin.z - tolerance;
        }

        /// <summary>Moves the bodies, then sends the trigger and collision messages of colliders that touch.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(dt);
            List<Collider> colliders = Colliders().ToList();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // A pair needs at least one rigidbody and two distinct bodies, but isKinematic
                    // is not checked, so two kinematic bodies, or a kinematic body and a static
                    // collider, still get collision messages; Unity sends those only when a
                    // non-kinematic body is involved, triggers aside.
                    if ((ra == null && rb == null) || ra == rb || Ignored(a, b) || !Overlap(a, b, 0.01f)) continue;
                    Tuple<Collider, Collider> pair = Tuple.Create(a, b);
                    now.Add(pair);
                    Notify(a, b, touching.Contains(pair) ? "Stay" : "Enter");
                }
            }
            foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null).ToList())
            {
                Notify(pair.Item1, pair.Item2, "Exit");
            }
            touching = now;
        }

        static void Notify(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            object message = trigger ? (object)other : new Collision { collider = other, contacts = new[] { Contact(self, other) } };
            Rigidbody body = self.attachedRigidbody;
            List<GameObject> receivers = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject receiver in receivers)
            {
                if (receiver.activeInHierarchy) receiver.SendMessage((trigger ? "OnTrigger" : "OnCollision") + phase, message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>At the middle of the overlap; the normal points from the other collider out toward this one, along the shallowest axis.</summary>
        static ContactPoint Contact(Collider self, Collider other)
        {
            Vector3 amin = self.Min, amax = self.Max, bmin = other.Min, bmax = other.Max;
            float[] depth = { Math.Min(amax.x - bmin.x, bmax.x - amin.x), Math.Min(amax.y - bmin.y, bmax.y - amin.y), Math.Min(amax.z - bmin.z, bmax.z - amin.z) };
            int axis = Array.IndexOf(depth, depth.Min());
            Vector3 delta = (amin + amax) / 2f - (bmin + bmax) / 2f;
            float[] n = new float[3];
            n[axis] = new[] { delta.x, delta.y, delta.z }[axis] >= 0f ? 1f : -1f;
            Vector3 lo = new Vector3(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y), Math.Max(amin.z, bmin.z));
            Vector3 hi = new Vector3(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y), Math.Min(amax.z, bmax.z));
            return new ContactPoint { point = (lo + hi) / 2f, normal = new Vector3(n[0], n[1], n[2]) };
        }
    }
}
