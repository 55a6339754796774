// Stand-in for the Unity engine's physics (not Unity): axis-aligned boxes, raycasts against them, and a
// rigidbody step with gravity, forces, drag, push-out, and the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    // A box centred on its object's position.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f, drag;
        List<BoxCollider> contacts = new List<BoxCollider>(), triggers = new List<BoxCollider>();

        internal override Component Clone()
        {
            Rigidbody r = (Rigidbody)base.Clone();
            r.contacts = new List<BoxCollider>();
            r.triggers = new List<BoxCollider>();
            return r;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force * ((mode == ForceMode.Force ? Time.deltaTime : 1f) / mass);

        internal void Step(BoxCollider[] boxes)
        {
            float dt = Time.deltaTime;
            velocity = (velocity + Vector3.up * (-9.81f * dt)) * Math.Max(0f, 1f - drag * dt);
            transform.position += velocity * dt;
            BoxCollider box = GetComponent<BoxCollider>();
            List<BoxCollider> touching = new List<BoxCollider>(), inside = new List<BoxCollider>();
            // In this stub only boxes on objects without a Rigidbody block the body or act as its
            // triggers; Unity also lets two rigidbodies collide.
            foreach (BoxCollider other in boxes.Where(b => b != box && b.GetComponent<Rigidbody>() == null))
            {
                Vector3 d = transform.position - other.transform.position;
                float[] depth = {
                    (box.size.x + other.size.x) / 2 - Math.Abs(d.x),
                    (box.size.y + other.size.y) / 2 - Math.Abs(d.y),
                    (box.size.z + other.size.z) / 2 - Math.Abs(d.z) };
                if (depth.Min() <= 0) continue;
                if (other.isTrigger) { inside.Add(other); continue; }
                touching.Add(other);
                int axis = Array.IndexOf(depth, depth.Min());
                Vector3 push = axis == 0 ? Vector3.right * Math.Sign(d.x) : axis == 1 ? Vector3.up * Math.Sign(d.y) : Vector3.forward * Math.Sign(d.z);
                transform.position += push * depth[axis];
                float into = velocity.x * push.x + velocity.y * push.y + velocity.z * push.z;
                if (into < 0) velocity -= push * into;
            }
            // Only OnTriggerEnter and OnCollisionExit are sent in this stub; Unity also sends
            // OnCollisionEnter, the stay messages and OnTriggerExit.
            foreach (BoxCollider t in inside.Except(triggers).ToList()) gameObject.SendMessage("OnTriggerEnter", t);
            foreach (BoxCollider c in contacts.Except(touching).ToList()) gameObject.SendMessage("OnCollisionExit", new Collision { transform = c.transform });
            contacts = touching;
            triggers = inside;
        }
    }

    public class Collision
    {
        public Transform transform { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Does nothing in this stub; Unity stops collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        // The nearest box that the ray enters within maxDistance; a box holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
            {
                float enter = 0f, exit = float.MaxValue;
                float[] o = { origin.x, origin.y, origin.z }, dir = { direction.x, direction.y, direction.z };
                Vector3 p = b.transform.position;
                float[] c = { p.x, p.y, p.z }, h = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
                for (int i = 0; i < 3; i++)
                {
                    if (dir[i] == 0)
                    {
                        if (Math.Abs(o[i] - c[i]) >= h[i]) exit = -1f;
                        continue;
                    }
                    float t1 = (c[i] - h[i] - o[i]) / dir[i], t2 = (c[i] + h[i] - o[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0f && enter < exit && enter <= best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { collider = b, point = origin + direction * enter };
                }
            }
            return hitInfo.collider != null;
        }

        internal static void Step()
        {
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(boxes);
        }
    }
}
