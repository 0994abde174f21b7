// Stands in for the Unity engine so that the scripts in src/ run here: bodies, box colliders, rays and triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration and VelocityChange; this stub has only Force and
    /// Impulse.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    /// <summary>
    /// A body of mass 1 moved by the physics step.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField]
        private RigidbodyConstraints _constraints;
        [SerializeField]
        private bool _isKinematic;
        private Vector3 _force;
        private Vector3 _torque;
        private Vector3 _angularVelocity;

        public Vector3 velocity { get; set; }

        public RigidbodyConstraints constraints
        {
            get { return _constraints; }
            set { _constraints = value; }
        }

        /// <summary>
        /// A kinematic body is not moved by the step.
        /// </summary>
        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        /// <summary>
        /// A force acts over the next step; an impulse changes the velocity at once.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Impulse)
            {
                velocity += force;
            }
            else
            {
                _force += force;
            }
        }

        public void AddTorque(Vector3 torque)
        {
            // Torque goes straight into angular velocity at the next step, as if the inertia were
            // one about every axis; Unity scales it by the body's inertia tensor.
            _torque += torque;
        }

        private bool Frozen(RigidbodyConstraints axis)
        {
            return (_constraints & axis) != 0;
        }

        /// <summary>
        /// Gravity and forces, then the move and turn, then landing on a solid top and friction.
        /// </summary>
        internal void Step(float dt, List<Collider> solids)
        {
            // Gravity is always added here. Unlike Unity's Rigidbody, this stub has no useGravity
            // switch, no mass and no linear or angular drag, so every body moves as a Unity body
            // with mass 1 and zero drag would.
            Vector3 v = velocity + (Physics.Gravity + _force) * dt;
            _angularVelocity += _torque * dt;
            _force = _torque = Vector3.zero;
            v = new Vector3(Frozen(RigidbodyConstraints.FreezePositionX) ? 0f : v.x,
                            Frozen(RigidbodyConstraints.FreezePositionY) ? 0f : v.y,
                            Frozen(RigidbodyConstraints.FreezePositionZ) ? 0f : v.z);
            Vector3 w = _angularVelocity;
            w = new Vector3(Frozen(RigidbodyConstraints.FreezeRotationX) ? 0f : w.x,
                            Frozen(RigidbodyConstraints.FreezeRotationY) ? 0f : w.y,
                            Frozen(RigidbodyConstraints.FreezeRotationZ) ? 0f : w.z);
            transform.position += v * dt;
            if (w.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
            // Only landing on the top face of a solid is resolved. Unlike in Unity, bodies pass
            // through the sides and undersides of other colliders, and no OnCollisionEnter or
            // other collision message is sent.
            if (v.y <= 0f && Land(solids))
            {
                v.y = 0f;
                float slowed = Mathf.Max(new Vector3(v.x, 0f, v.z).magnitude - Physics.Friction * -Physics.Gravity.y * dt, 0f);
                Vector3 flat = new Vector3(v.x, 0f, v.z).normalized * slowed;
                v = new Vector3(flat.x, 0f, flat.z);
                // A body that has tipped over lies where it fell.
                if (Vector3.Dot(transform.up, Vector3.up) <= 0f)
                {
                    w = Vector3.zero;
                }
            }
            velocity = v;
            _angularVelocity = w;
        }

        /// <summary>
        /// Sets the body on the highest solid top that its colliders sink into while its centre
        /// stays above that top.
        /// </summary>
        private bool Land(List<Collider> solids)
        {
            Collider[] own = gameObject.GetComponents<Collider>();
            Bounds body = Bounds.Empty;
            foreach (Collider c in own)
            {
                if (c.enabled && !c.isTrigger)
                {
                    body = body.Union(c.bounds);
                }
            }
            if (body.IsEmpty)
            {
                return false;
            }
            float best = float.NegativeInfinity;
            foreach (Collider other in solids)
            {
                Bounds box = other.bounds;
                if (other.gameObject == gameObject || Physics.IsIgnored(other, own)
                    || body.min.x >= box.max.x || body.max.x <= box.min.x || body.min.z >= box.max.z || body.max.z <= box.min.z
                    || body.min.y >= box.max.y || body.center.y <= box.max.y)
                {
                    continue;
                }
                best = Mathf.Max(best, box.max.y);
            }
            if (float.IsNegativeInfinity(best))
            {
                return false;
            }
            transform.position += new Vector3(0f, best - body.min.y, 0f);
            return true;
        }
    }

    /// <summary>
    /// An axis-aligned box.
    /// </summary>
    internal struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public static Bounds Empty
        {
            get { return new Bounds { min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity }; }
        }

        public bool IsEmpty { get { return min.x > max.x; } }
        public Vector3 center { get { return (min + max) / 2f; } }

        public Bounds Union(Bounds other)
        {
            return new Bounds
            {
                min = new Vector3(Math.Min(min.x, other.min.x), Math.Min(min.y, other.min.y), Math.Min(min.z, other.min.z)),
                max = new Vector3(Math.Max(max.x, other.max.x), Math.Max(max.y, other.max.y), Math.Max(max.z, other.max.z)),
            };
        }

        public bool Overlaps(Bounds other)
        {
            return min.x < other.max.x && max.x > other.min.x && min.y < other.max.y && max.y > other.min.y
                   && min.z < other.max.z && max.z > other.min.z;
        }

        public bool Contains(Vector3 p)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool _enabled = true;
        [SerializeField]
        private bool _isTrigger;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        internal virtual Bounds bounds { get { return Bounds.Empty; } }
    }

    /// <summary>
    /// A box from the transform's position and scale; rotation is not taken into account.
    /// </summary>
    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _center;
        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 middle = transform.position + Vector3.Scale(_center, scale);
                Vector3 half = Vector3.Scale(_size, scale) / 2f;
                half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
                return new Bounds { min = middle - half, max = middle + half };
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed in this stub; Unity exposes Physics.gravity as a settable property with this same
        /// default.
        /// </summary>
        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        internal const float Friction = 0.6f;
        private const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<Tuple<Collider, Collider>> _ignored = new HashSet<Tuple<Collider, Collider>>();
        private static readonly HashSet<Tuple<int, int>> _ignoredLayers = new HashSet<Tuple<int, int>>();
        private static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            _ignored.Add(Tuple.Create(collider1, collider2));
            _ignored.Add(Tuple.Create(collider2, collider1));
        }

        /// <summary>
        /// host: the project's layer collision settings; colliders on these two layers never meet.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            // Unity's version takes a third argument, ignore, that defaults to true, so a pair of
            // layers can be made to collide again. Here a pair that has been added stays ignored,
            // and Clear leaves this set untouched.
            _ignoredLayers.Add(Tuple.Create(layer1, layer2));
            _ignoredLayers.Add(Tuple.Create(layer2, layer1));
        }

        private static bool IsIgnored(Collider a, Collider b)
        {
            return _ignored.Contains(Tuple.Create(a, b)) || _ignoredLayers.Contains(Tuple.Create(a.gameObject.layer, b.gameObject.layer));
        }

        internal static bool IsIgnored(Collider collider, Collider[] others)
        {
            foreach (Collider other in others)
            {
                if (IsIgnored(collider, other))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest solid collider on a layer in the mask that the ray enters within the
        /// distance; a box that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            // Triggers are left out. Unity's raycasts hit triggers by default unless
            // Physics.queriesHitTriggers is turned off, but this stub never reports a trigger.
            foreach (Collider collider in Colliders(false))
            {
                Bounds box = collider.bounds;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || box.Contains(origin))
                {
                    continue;
                }
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(box.min, i), hi = Axis(box.max, i);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        exit = o < lo || o > hi ? float.NegativeInfinity : exit;
                        continue;
                    }
                    float near = Math.Min((lo - o) / d, (hi - o) / d), far = Math.Max((lo - o) / d, (hi - o) / d);
                    if (near > enter)
                    {
                        enter = near;
                        axis = i;
                    }
                    exit = Math.Min(exit, far);
                }
                if (axis < 0 || enter > exit || enter < 0f || enter > nearest)
                {
                    continue;
                }
                nearest = enter;
                var normal = new Vector3(axis == 0 ? 1f : 0f, axis == 1 ? 1f : 0f, axis == 2 ? 1f : 0f);
                hitInfo = new RaycastHit
                {
                    collider = collider,
                    point = origin + dir * enter,
                    normal = normal * -Math.Sign(Axis(dir, axis)),
                    distance = enter,
                };
            }
            return hitInfo.collider != null;
        }

        private static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        /// <summary>
        /// Enabled colliders on active scene objects, solid ones only unless triggers are asked for.
        /// </summary>
        private static List<Collider> Colliders(bool withTriggers)
        {
            var found = new List<Collider>();
            foreach (Collider collider in Engine.FindLive<Collider>())
            {
                if (collider.enabled && (withTriggers || !collider.isTrigger))
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter and OnTriggerExit for pairs with a trigger
        /// that began or ceased to overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> solids = Colliders(false);
            foreach (Rigidbody body in Engine.FindLive<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.Step(dt, solids);
                }
            }
            List<Collider> all = Colliders(true);
            var touching = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody. Here any enabled trigger that overlaps another enabled collider
                    // on a different object counts, with or without a body.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && !IsIgnored(a, b) && a.bounds.Overlaps(b.bounds))
                    {
                        touching.Add(Tuple.Create(a, b));
                    }
                }
            }
            HashSet<Tuple<Collider, Collider>> before = _touching;
            _touching = touching;
            // Unlike Unity, this stub sends no OnTriggerStay for pairs that keep overlapping.
            foreach (Tuple<Collider, Collider> pair in touching)
            {
                if (!before.Contains(pair))
                {
                    Engine.SendToObject(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                    Engine.SendToObject(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
                }
            }
            foreach (Tuple<Collider, Collider> pair in before)
            {
                if (!touching.Contains(pair) && all.Contains(pair.Item1) && all.Contains(pair.Item2))
                {
                    Engine.SendToObject(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                    Engine.SendToObject(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
                }
            }
        }

        internal static void Clear()
        {
            _ignored.Clear();
            _touching.Clear();
        }
    }
}
