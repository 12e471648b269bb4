// Stand-in of the Unity engine for this project (not the engine): plain physics. Rigidbodies move
// by their velocity, colliders are axis-aligned boxes, and new overlaps send trigger or collision
// messages; nothing pushes bodies apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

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
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // Every body has a mass of 1.
                case ForceMode.Force:
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force; break;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            // Unlike Unity, this stub never applies angularVelocity or the rotation constraints,
            // so bodies do not rotate.
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2f;
                Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
                var ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public ContactPoint GetContact(int index) => contacts[index];
    }

    internal static class PhysicsWorld
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);

            var colliders = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) colliders.Add(c);
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            var stayed = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (touching.Contains(key)) stayed.Add(key); else entered.Add(key);
                }
            }
            touching = now;
            // Unlike Unity, this stub never sends the Exit messages or OnTriggerStay, only the two
            // Enter messages and OnCollisionStay.
            foreach (var (a, b) in entered) Report(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
            foreach (var (a, b) in entered.Concat(stayed)) if (!a.isTrigger && !b.isTrigger) Report(a, b, "OnCollisionStay");
        }

        private static bool Live(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        private static void Report(Collider a, Collider b, string message)
        {
            if (!Live(a) || !Live(b)) return;
            Send(a, b, message);
            if (Live(a) && Live(b)) Send(b, a, message);
        }

        private static void Send(Collider self, Collider other, string message)
        {
            object arg = other;
            if (message != "OnTriggerEnter")
            {
                Bounds sb = self.bounds, ob = other.bounds;
                Vector3 lo = new Vector3(Math.Max(sb.min.x, ob.min.x), Math.Max(sb.min.y, ob.min.y), Math.Max(sb.min.z, ob.min.z));
                Vector3 hi = new Vector3(Math.Min(sb.max.x, ob.max.x), Math.Min(sb.max.y, ob.max.y), Math.Min(sb.max.z, ob.max.z));
                Vector3 overlap = hi - lo, d = sb.center - ob.center;
                Vector3 normal = overlap.x <= overlap.y && overlap.x <= overlap.z ? new Vector3(Mathf.Sign(d.x), 0, 0)
                    : overlap.y <= overlap.z ? new Vector3(0, Mathf.Sign(d.y), 0) : new Vector3(0, 0, Mathf.Sign(d.z));
                Rigidbody otherBody = other.attachedRigidbody;
                arg = new Collision
                {
                    gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                    contacts = new[] { new ContactPoint { point = (lo + hi) / 2f, normal = normal } }
                };
            }
            Engine.SendMessage(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendMessage(body.gameObject, message, arg);
        }
    }
}
