// Stand-in for the Unity engine's 2D physics: rigidbodies that integrate their velocity with
// linear drag, circle and box colliders, trigger and collision messages, bounces with the
// materials' bounciness, IgnoreCollision and a point query. It runs after each fixed step of the
// frame loop (UnityEngine.StandIn.Engine.PhysicsStep). Bodies do not rotate and there is no
// friction (a material's friction is only kept); boxes may be rotated about z when a circle meets
// them, box against box uses their unrotated extents.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    public sealed class Rigidbody2D : Component
    {
        public Rigidbody2D()
        {
            Physics2D.Attach();
        }

        // motion is not part of the component: a clone starts at rest
        [NonSerialized] Vector2 mVelocity;
        [NonSerialized] internal Vector2 mForce;

        public Vector2 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; }
        }

        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }

        /// <summary>An impulse changes the velocity at once; a force acts during the next step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                mForce += force;
        }

        internal bool Dynamic => !isKinematic && mass > 0f;
    }

    public class Collider2D : Behaviour
    {
        public Collider2D()
        {
            Physics2D.Attach();
        }

        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        public bool OverlapPoint(Vector2 point) => Shape().Contains(point);

        internal Physics2D.Shape Shape()
        {
            Vector3 scale = transform.lossyScale;
            return MakeShape(transform.TransformPoint(offset), new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y)),
                transform.eulerAngles.z * Mathf.Deg2Rad);
        }

        /// <summary>A collider of no kind of its own: a point.</summary>
        internal virtual Physics2D.Shape MakeShape(Vector2 center, Vector2 scale, float angle) =>
            new Physics2D.Shape { Center = center, Circle = true };
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Physics2D.Shape MakeShape(Vector2 center, Vector2 scale, float angle) =>
            new Physics2D.Shape { Center = center, Circle = true, Radius = radius * Mathf.Max(scale.x, scale.y) };
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Physics2D.Shape MakeShape(Vector2 center, Vector2 scale, float angle) =>
            new Physics2D.Shape { Center = center, Half = new Vector2(size.x * scale.x, size.y * scale.y) / 2f, Angle = angle };
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from the other collider towards the one that receives the message.</summary>
        public Vector2 normal { get; internal set; }
    }

    /// <summary>What OnCollision*2D receives: the other collider and body, seen from the receiver.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        /// <summary>The other body's velocity less the receiver's, before the bounce.</summary>
        public Vector2 relativeVelocity { get; internal set; }

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>Colliders closer than this touch (the engine's default contact offset).</summary>
        const float ContactOffset = 0.01f;
        /// <summary>Slower approaches than this do not bounce (Box2D's velocity threshold).</summary>
        const float BounceThreshold = 1f;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static bool sAttached;
        static readonly HashSet<(int, int)> sIgnored = new HashSet<(int, int)>();
        static Dictionary<(int, int), Contact> sContacts = new Dictionary<(int, int), Contact>();

        /// <summary>Joins the frame loop once, when the first body or collider is made.</summary>
        internal static void Attach()
        {
            if (sAttached) return;
            sAttached = true;
            Engine.PhysicsStep += Step;
        }

        /// <summary>A pair by instance ids, the lower first (ids outlive destroyed objects).</summary>
        static (int, int) Key(Collider2D a, Collider2D b) =>
            a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());

        #region Queries

        /// <summary>The pair no longer collides or triggers (until called with false).</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) sIgnored.Add(Key(collider1, collider2));
            else sIgnored.Remove(Key(collider1, collider2));
        }

        /// <summary>
        /// A point query: every enabled collider of an active object under the origin, except those
        /// on layer 2 (Ignore Raycast). The direction is not followed (the game casts with zero).
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            Engine.Components<Collider2D>()
                .Where(c => c.enabled && (DefaultRaycastLayers & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(origin))
                .Select(c => new RaycastHit2D { collider = c, point = origin })
                .ToArray();

        #endregion

        #region Shapes

        internal struct Shape
        {
            public bool Circle;
            public Vector2 Center;
            public float Radius;
            public Vector2 Half;
            public float Angle;

            public bool Contains(Vector2 point)
            {
                if (Circle) return (point - Center).sqrMagnitude <= Radius * Radius;
                Vector2 local = Rotate(point - Center, -Angle);
                return Mathf.Abs(local.x) <= Half.x && Mathf.Abs(local.y) <= Half.y;
            }

            /// <summary>The smallest half extent, for the choice of sub-steps.</summary>
            public float Size => Circle ? Radius : Mathf.Min(Half.x, Half.y);
        }

        static Vector2 Rotate(Vector2 v, float angle)
        {
            if (angle == 0f) return v;
            float c = Mathf.Cos(angle), s = Mathf.Sin(angle);
            return new Vector2(c * v.x - s * v.y, s * v.x + c * v.y);
        }

        /// <summary>Depth is positive for an overlap, negative for a gap; the normal points from a to b.</summary>
        static void Test(Shape a, Shape b, out Vector2 normal, out float depth, out Vector2 point)
        {
            if (a.Circle && b.Circle)
            {
                Vector2 d = b.Center - a.Center;
                float distance = d.magnitude;
                normal = distance > 1e-6f ? d / distance : Vector2.up;
                depth = a.Radius + b.Radius - distance;
                point = a.Center + normal * (a.Radius - depth / 2f);
            }
            else if (a.Circle)
            {
                CircleBox(a, b, out normal, out depth, out point);
            }
            else if (b.Circle)
            {
                CircleBox(b, a, out normal, out depth, out point);
                normal = -normal;
            }
            else
            {
                Vector2 d = b.Center - a.Center;
                float overlapX = a.Half.x + b.Half.x - Mathf.Abs(d.x);
                float overlapY = a.Half.y + b.Half.y - Mathf.Abs(d.y);
                bool alongX = overlapX < overlapY;
                normal = alongX ? new Vector2(Mathf.Sign(d.x), 0f) : new Vector2(0f, Mathf.Sign(d.y));
                depth = alongX ? overlapX : overlapY;
                point = (a.Center + b.Center) / 2f;
            }
        }

        static void CircleBox(Shape circle, Shape box, out Vector2 normal, out float depth, out Vector2 point)
        {
            Vector2 p = Rotate(circle.Center - box.Center, -box.Angle);
            Vector2 closest = new Vector2(Mathf.Clamp(p.x, -box.Half.x, box.Half.x), Mathf.Clamp(p.y, -box.Half.y, box.Half.y));
            Vector2 outward;
            if (closest == p)
            {
                // the centre is inside: out through the nearest side
                float dx = box.Half.x - Mathf.Abs(p.x), dy = box.Half.y - Mathf.Abs(p.y);
                outward = dx < dy ? new Vector2(Mathf.Sign(p.x), 0f) : new Vector2(0f, Mathf.Sign(p.y));
                closest = dx < dy ? new Vector2(Mathf.Sign(p.x) * box.Half.x, p.y) : new Vector2(p.x, Mathf.Sign(p.y) * box.Half.y);
                depth = circle.Radius + Mathf.Min(dx, dy);
            }
            else
            {
                Vector2 diff = p - closest;
                float distance = diff.magnitude;
                outward = diff / distance;
                depth = circle.Radius - distance;
            }
            normal = -Rotate(outward, box.Angle);
            point = box.Center + Rotate(closest, box.Angle);
        }

        #endregion

        #region Step

        class Part
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
            public Shape Shape;
        }

        class Contact
        {
            public Part A, B;
            public bool Trigger;
            public Vector2 Normal, Point, RelativeVelocity;
        }

        /// <summary>One fixed step: forces and drag, motion in sub-steps with contacts, then the messages.</summary>
        static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Engine.Components<Rigidbody2D>().Where(b => b.Dynamic).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                Vector2 v = body.velocity + (gravity * body.gravityScale + body.mForce / body.mass) * dt;
                body.velocity = v * (1f / (1f + dt * body.drag));
                body.mForce = Vector2.zero;
            }

            List<Part> parts = Engine.Components<Collider2D>().Where(c => c.enabled)
                .Select(c => new Part { Collider = c, Body = c.attachedRigidbody }).ToList();

            // sub-steps keep a fast body from passing through a thin wall
            float travel = bodies.Select(b => b.velocity.magnitude * dt).DefaultIfEmpty(0f).Max();
            float smallest = parts.Where(p => p.Body != null && p.Body.Dynamic).Select(p => p.Collider.Shape().Size)
                .Where(s => s > 0f).DefaultIfEmpty(1f).Min();
            int steps = Mathf.Clamp(Mathf.CeilToInt(travel / (0.5f * Mathf.Max(smallest, 0.01f))), 1, 32);

            var touched = new Dictionary<(int, int), Contact>();
            for (int s = 0; s < steps; s++)
            {
                float h = dt / steps;
                foreach (Rigidbody2D body in bodies)
                {
                    Vector3 position = body.transform.position;
                    body.transform.position = new Vector3(position.x + body.velocity.x * h, position.y + body.velocity.y * h, position.z);
                }
                foreach (Part part in parts)
                    part.Shape = part.Collider.Shape();
                for (int i = 0; i < parts.Count; i++)
                    for (int j = i + 1; j < parts.Count; j++)
                        Touch(parts[i], parts[j], touched);
            }

            Dispatch(touched);
        }

        /// <summary>Finds whether a pair touches; a solid pair is pushed apart and bounces.</summary>
        static void Touch(Part a, Part b, Dictionary<(int, int), Contact> touched)
        {
            if (a.Body == null && b.Body == null || a.Body == b.Body) return;
            bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
            bool dynamicA = a.Body != null && a.Body.Dynamic, dynamicB = b.Body != null && b.Body.Dynamic;
            if (!trigger && !dynamicA && !dynamicB) return;
            var key = Key(a.Collider, b.Collider);
            if (sIgnored.Contains(key)) return;

            Test(a.Shape, b.Shape, out Vector2 normal, out float depth, out Vector2 point);
            if (trigger ? depth <= 0f : depth <= -ContactOffset) return;

            // a kinematic body keeps its velocity but stands still
            Vector2 velocityA = dynamicA ? a.Body.velocity : Vector2.zero;
            Vector2 velocityB = dynamicB ? b.Body.velocity : Vector2.zero;
            if (!touched.ContainsKey(key))
            {
                bool ordered = key.Item1 == a.Collider.GetInstanceID();
                touched[key] = new Contact
                {
                    A = ordered ? a : b, B = ordered ? b : a, Trigger = trigger,
                    Normal = ordered ? normal : -normal, Point = point,
                    RelativeVelocity = ordered ? velocityB - velocityA : velocityA - velocityB
                };
            }
            if (trigger) return;

            float inverseA = dynamicA ? 1f / a.Body.mass : 0f, inverseB = dynamicB ? 1f / b.Body.mass : 0f;
            float approach = Vector2.Dot(velocityB - velocityA, normal);
            if (approach < 0f)
            {
                float restitution = approach < -BounceThreshold ? Mathf.Max(Bounciness(a), Bounciness(b)) : 0f;
                float impulse = -(1f + restitution) * approach / (inverseA + inverseB);
                if (dynamicA) a.Body.velocity = velocityA - normal * (impulse * inverseA);
                if (dynamicB) b.Body.velocity = velocityB + normal * (impulse * inverseB);
            }
            if (depth > 0f)
            {
                Vector2 push = normal * (depth / (inverseA + inverseB));
                if (dynamicA) Move(a, -push * inverseA);
                if (dynamicB) Move(b, push * inverseB);
            }
        }

        static float Bounciness(Part part) => part.Collider.sharedMaterial != null ? part.Collider.sharedMaterial.bounciness : 0f;

        static void Move(Part part, Vector2 by)
        {
            part.Body.transform.position += (Vector3)by;
            part.Shape.Center += by;
        }

        /// <summary>Enter for new pairs, Stay for lasting ones, Exit for pairs that ended for any reason.</summary>
        static void Dispatch(Dictionary<(int, int), Contact> touched)
        {
            Dictionary<(int, int), Contact> before = sContacts;
            sContacts = touched;
            foreach (var pair in before)
                if (!touched.TryGetValue(pair.Key, out Contact now) || now.Trigger != pair.Value.Trigger)
                    Send(pair.Value, "Exit");
            foreach (var pair in touched)
                Send(pair.Value, before.TryGetValue(pair.Key, out Contact was) && was.Trigger == pair.Value.Trigger ? "Stay" : "Enter");
        }

        static void Send(Contact contact, string phase)
        {
            if (contact.Trigger)
            {
                Deliver(contact.A, "OnTrigger" + phase + "2D", contact.B.Collider);
                Deliver(contact.B, "OnTrigger" + phase + "2D", contact.A.Collider);
                return;
            }
            Deliver(contact.A, "OnCollision" + phase + "2D", Seen(contact.B, contact.Point, -contact.Normal, contact.RelativeVelocity));
            Deliver(contact.B, "OnCollision" + phase + "2D", Seen(contact.A, contact.Point, contact.Normal, -contact.RelativeVelocity));
        }

        /// <summary>The collision as the receiver sees it: the other part, the normal towards the receiver.</summary>
        static Collision2D Seen(Part other, Vector2 point, Vector2 normal, Vector2 relativeVelocity) => new Collision2D
        {
            collider = other.Collider,
            rigidbody = other.Body,
            relativeVelocity = relativeVelocity,
            contacts = new[] { new ContactPoint2D { point = point, normal = normal } }
        };

        /// <summary>To the collider's object and, if it is elsewhere, the body's; disabled scripts too.</summary>
        static void Deliver(Part to, string message, object argument)
        {
            if (to.Collider == null) return;
            GameObject go = to.Collider.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            Engine.SendToObject(go, message, argument, true);
            if (to.Body != null && to.Body.gameObject != go && to.Body.gameObject.activeInHierarchy)
                Engine.SendToObject(to.Body.gameObject, message, argument, true);
        }

        #endregion
    }

    /// <summary>The 3D body and collider: named by the game's base class, never simulated.</summary>
    public class Rigidbody : Component
    {
    }

    public class Collider : Component
    {
    }
}
