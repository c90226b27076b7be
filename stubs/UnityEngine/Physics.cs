// Stand-in for Unity's physics: Rigidbody, Collider, BoxCollider, Collision and the physics step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;

        /// <summary>
        /// Comparisons are strict, so boxes that only touch do not intersect here, while Unity's
        /// Bounds.Intersects counts touching faces.
        /// </summary>
        public bool Intersects(Bounds o) =>
            min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
    }

    public sealed class Rigidbody : Component
    {
        internal Rigidbody()
        {
        }

        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collider : Component
    {
        internal Collider()
        {
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }

                return null;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        internal BoxCollider()
        {
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Rotation ignored: position plus centre, size scaled by the lossy scale.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; }
    }

    internal static class PhysicsWorld
    {
        private static Dictionary<(Collider, Collider), bool> _contacts = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset() => _contacts.Clear();

        /// <summary>Moves bodies, then sends trigger enter/stay/exit and collision enter for pairs where a side has a body.</summary>
        internal static void Step(float dt)
        {
            List<GameObject> active = Engine.Objects.Where(go => !go._destroyed && go.activeInHierarchy).ToList();
            foreach (Rigidbody body in active.SelectMany(go => go.GetComponents<Rigidbody>()))
            {
                // Only velocity moves a body here, with no gravity, drag or push-back, while Unity
                // applies gravity to non-kinematic bodies by default and resolves contacts.
                if (!body.isKinematic)
                {
                    body.transform.position += body.velocity * dt;
                }
            }

            Collider[] colliders = active.SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }

                    bool trigger = a.isTrigger || b.isTrigger;
                    bool known = _contacts.ContainsKey((a, b));
                    now[(a, b)] = trigger;
                    if (trigger)
                    {
                        Tell(a, b, known ? "OnTriggerStay" : "OnTriggerEnter", false);
                    }
                    else if (!known)
                    {
                        // Only the enter message is sent for collisions, and kinematic bodies get
                        // it too; Unity also sends OnCollisionStay and OnCollisionExit and by
                        // default needs a non-kinematic body on one side.
                        Tell(a, b, "OnCollisionEnter", true);
                    }
                }
            }

            foreach (KeyValuePair<(Collider, Collider), bool> old in _contacts)
            {
                if (old.Value && !now.ContainsKey(old.Key))
                {
                    Tell(old.Key.Item1, old.Key.Item2, "OnTriggerExit", false);
                }
            }

            _contacts = now;
        }

        private static void Tell(Collider a, Collider b, string message, bool collision)
        {
            Send(a, message, collision ? new Collision(b) : (object)b);
            Send(b, message, collision ? new Collision(a) : (object)a);
        }

        /// <summary>To the collider's object and, if elsewhere, its rigidbody's object.</summary>
        private static void Send(Collider target, string message, object argument)
        {
            if (target._destroyed || !target.gameObject.activeInHierarchy)
            {
                return;
            }

            Engine.SendAll(target.gameObject, message, argument);
            Rigidbody body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject)
            {
                Engine.SendAll(body.gameObject, message, argument);
            }
        }
    }
}
