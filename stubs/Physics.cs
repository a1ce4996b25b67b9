// Stand-in of the engine, not the engine: plain physics. Bodies fall and rest on the ground plane
// y = 0, colliders are axis-aligned boxes, and overlapping boxes send trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
        /// <summary>
        /// Only "Default" is known here, and any other name gives -1; Unity also returns the
        /// numbers of its other built-in layers, such as 5 for "UI".
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
    }

    public class Collision
    {
        public Rigidbody rigidbody;
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public class Collider : Component
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal (Vector3 min, Vector3 max) Bounds()
        {
            var middle = transform.TransformPoint(center);
            var half = Physics.Abs(Vector3.Scale(size, transform.lossyScale) * 0.5f);
            return (middle - half, middle + half);
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public float mass = 1, drag;
        public bool isKinematic;
        public Vector3 velocity;
        Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        /// <summary>
        /// Angular velocity is not modelled, so every point gets the body's own velocity; Unity
        /// adds the spin's share at that point.
        /// </summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity;

        internal void Step(float dt)
        {
            velocity += (force / mass + Physics.gravity) * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            force = Vector3.zero;
            position += velocity * dt;
            var bottom = GetComponent<Collider>() is Collider box ? box.Bounds().min.y : position.y;
            if (bottom < 0)
            {
                position += Vector3.up * -bottom;
                velocity.y = Math.Max(velocity.y, 0);
            }
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        static bool InMask(Collider c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            Enumerable.Range(0, 3).All(i => a.min[i] < b.max[i] && b.min[i] < a.max[i]);

        /// <summary>A ray hits the boxes it enters within maxDistance; one that starts inside a box misses it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = -1)
        {
            foreach (var collider in Host.Live<Collider>().Where(c => InMask(c, layerMask)))
            {
                var (min, max) = collider.Bounds();
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (var i = 0; i < 3; i++)
                {
                    if (direction[i] == 0)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter >= 0 && enter <= maxDistance)
                    return true;
            }
            return false;
        }

        /// <summary>The query box turned by orientation is widened to the axis-aligned box around it.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            var half = Vector3.zero;
            foreach (var axis in new[] { new Vector3(halfExtents.x, 0, 0), new Vector3(0, halfExtents.y, 0), new Vector3(0, 0, halfExtents.z) })
                half += Abs(orientation * axis);
            return Host.Live<Collider>().Where(c => InMask(c, layerMask) && Overlap((center - half, center + half), c.Bounds())).ToArray();
        }

        internal static void Step(float dt)
        {
            Host.Live<Rigidbody>().Where(b => !b.isKinematic).ToList().ForEach(b => b.Step(dt));
            Host.Live<AI.NavMeshAgent>().Where(a => a.enabled).ToList().ForEach(a => a.Step(dt));
            var colliders = Host.Live<Collider>();
            var bounds = colliders.Select(c => c.Bounds()).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    // Overlapping solid boxes are reported but never pushed apart, and
                    // OnCollisionExit and OnTriggerStay are never sent, unlike Unity, which
                    // separates bodies and sends both; only the ground plane stops a body here.
                    if (bodyA == bodyB || !Overlap(bounds[i], bounds[j]))
                        continue;
                    now.Add((a, b));
                    var fresh = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (fresh)
                            Tell(a, b, "OnTriggerEnter");
                    }
                    else
                    {
                        var message = fresh ? "OnCollisionEnter" : "OnCollisionStay";
                        Send(a, message, Hit(b, bodyA, bodyB));
                        Send(b, message, Hit(a, bodyB, bodyA));
                    }
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
                if (colliders.Contains(a) && colliders.Contains(b))
                    Tell(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider to, string message, object argument) =>
            to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Host.Send(m, message, argument));

        static Collision Hit(Collider other, Rigidbody own, Rigidbody otherBody) => new Collision
        {
            rigidbody = otherBody,
            gameObject = other.gameObject,
            relativeVelocity = (otherBody ? otherBody.velocity : Vector3.zero) - (own ? own.velocity : Vector3.zero)
        };
    }
}
