// Stand-in for the Unity engine: plain 2D physics. Bodies fall and move by their velocity,
// colliders are axis-aligned boxes, and contacts call OnCollisionEnter2D and OnTriggerEnter2D/Exit2D.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// The body's mass is 1: an impulse adds to the velocity at once, a force over one step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// The box leaves out the transform's rotation and localScale; Unity's collider bounds
        /// include both.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);

        /// <summary>
        /// The body on this object or on the nearest parent that has one.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (!(body is null))
                        return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>
    /// This collides as the same axis-aligned box as BoxCollider2D, with none of the rounded ends
    /// it has in Unity.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            gameObject = other.gameObject;
        }

        public GameObject gameObject { get; }

        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    /// <summary>
    /// The project's layer names, set by the host as the project settings do.
    /// </summary>
    public static class LayerMask
    {
        static string[] s_Names = new string[0];

        public static void SetNames(params string[] names) => s_Names = names;

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);

        /// <summary>
        /// A layer past the names set throws here, where Unity returns an empty string for an
        /// unnamed layer.
        /// </summary>
        public static string LayerToName(int layer) => s_Names[layer];

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, layer) => mask | 1 << layer);
    }

    public static class Physics2D
    {
        const float k_Gravity = -9.81f;
        const float k_ContactMargin = 0.01f;
        const float k_Epsilon = 1e-4f;

        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The project's layer collision matrix: every pair collides unless ignored here.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            s_Ignored.Add((layer1, layer2));
            s_Ignored.Add((layer2, layer1));
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // On a miss, collider is null but distance stays float.MaxValue; Unity returns an
            // empty hit with distance 0.
            var nearest = new RaycastHit2D { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (Collider2D collider in Engine.Live<Collider2D>())
            {
                if (!collider.enabled || (layerMask & 1 << collider.gameObject.layer) == 0)
                    continue;
                Bounds box = collider.bounds;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, box.center.x, box.extents.x, ref near, ref far)
                    && Slab(origin.y, direction.y, box.center.y, box.extents.y, ref near, ref far)
                    && far > 0 && near < nearest.distance)
                {
                    nearest = new RaycastHit2D { collider = collider, distance = near };
                }
            }
            return nearest;
        }

        /// <summary>
        /// Narrows the ray's span [near, far] to where it lies inside the box along one axis.
        /// </summary>
        static bool Slab(float origin, float direction, float center, float extent, ref float near, ref float far)
        {
            float min = center - extent, max = center + extent;
            if (Math.Abs(direction) < 1e-6f)
                return origin > min + k_Epsilon && origin < max - k_Epsilon;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                if (!body.simulated)
                    continue;
                body.velocity += new Vector2(0, k_Gravity * body.gravityScale * deltaTime);
                body.position += body.velocity * deltaTime;
            }

            List<Collider2D> colliders = Engine.Live<Collider2D>().Where(IsSimulated).ToList();
            s_Contacts.RemoveWhere(c => !colliders.Contains(c.Item1) || !colliders.Contains(c.Item2));
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                    Contact(colliders[i], colliders[j]);
            }
        }

        static bool IsSimulated(Collider2D collider) =>
            collider.isActiveAndEnabled && (collider.attachedRigidbody is null || collider.attachedRigidbody.simulated);

        static void Contact(Collider2D a, Collider2D b)
        {
            Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
            if (ReferenceEquals(bodyA, bodyB) || s_Ignored.Contains((a.gameObject.layer, b.gameObject.layer)))
                return;
            if (!IsSimulated(a) || !IsSimulated(b))
                return;

            Bounds boxA = a.bounds, boxB = b.bounds;
            float overlapX = boxA.extents.x + boxB.extents.x - Math.Abs(boxA.center.x - boxB.center.x);
            float overlapY = boxA.extents.y + boxB.extents.y - Math.Abs(boxA.center.y - boxB.center.y);
            bool trigger = a.isTrigger || b.isTrigger;
            if (!trigger && overlapX > 0 && overlapY > 0)
            {
                // Pushed apart along the shallower axis; two moving bodies share the push.
                Vector2 push = overlapX < overlapY
                    ? new Vector2(boxA.center.x < boxB.center.x ? -overlapX : overlapX, 0)
                    : new Vector2(0, boxA.center.y < boxB.center.y ? -overlapY : overlapY);
                if (!(bodyA is null) && !(bodyB is null))
                    push *= 0.5f;
                Push(bodyA, push);
                Push(bodyB, -push);
            }

            bool touching = trigger ? overlapX > 0 && overlapY > 0 : overlapX > -k_ContactMargin && overlapY > -k_ContactMargin;
            var key = RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
            if (touching == s_Contacts.Contains(key))
                return;
            if (touching)
            {
                s_Contacts.Add(key);
                if (trigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(b));
                    Send(b, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            else
            {
                // Only triggers get an exit message here; Unity also sends OnCollisionExit2D when
                // colliders part, and Stay messages while they touch, none of which this stub
                // sends.
                s_Contacts.Remove(key);
                if (trigger)
                {
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
            }
        }

        /// <summary>
        /// Moves a body out and stops its velocity against the push.
        /// </summary>
        static void Push(Rigidbody2D body, Vector2 push)
        {
            if (body is null)
                return;
            body.position += push;
            Vector2 velocity = body.velocity;
            if (velocity.x * push.x < 0)
                velocity.x = 0;
            if (velocity.y * push.y < 0)
                velocity.y = 0;
            body.velocity = velocity;
        }

        /// <summary>
        /// To the collider's object and, where different, to its body's object.
        /// </summary>
        static void Send(Collider2D collider, string message, object argument)
        {
            Engine.Message(collider.gameObject, message, argument);
            Rigidbody2D body = collider.attachedRigidbody;
            if (!(body is null) && body.gameObject != collider.gameObject)
                Engine.Message(body.gameObject, message, argument);
        }
    }
}
