// Stand-in for the Unity engine's physics: every collider is a sphere at its transform; overlap,
// raycast, trigger enter/exit and Rigidbody velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        [NonSerialized] bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        internal virtual float Radius => 0.5f;
        internal bool Live => !IsDead && _enabled && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override float Radius => Math.Max(radius, height / 2);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>
        /// The force is added to velocity as is. Unity's default ForceMode.Force divides by mass
        /// and applies the force over the physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> All(int mask)
        {
            foreach (GameObject go in EngineLoop.objects.ToList())
                if (go.activeInHierarchy && (mask & (1 << go.layer)) != 0)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live) yield return col;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
            => All(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.Radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~0)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in All(layerMask))
            {
                Vector3 toCenter = c.transform.position - ray.origin;
                float r = c.Radius;
                if (toCenter.sqrMagnitude <= r * r) continue;
                float along = Vector3.Dot(toCenter, ray.direction);
                float d2 = toCenter.sqrMagnitude - along * along;
                if (along < 0 || d2 > r * r) continue;
                float dist = along - (float)Math.Sqrt(r * r - d2);
                if (dist <= maxDistance && dist < best)
                {
                    best = dist;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * dist };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Moves rigidbodies by their velocity, then sends trigger enter and exit messages.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in EngineLoop.objects.ToList())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb && !rb.isKinematic && go.activeInHierarchy) go.transform.position += rb.velocity * dt;
            }
            Collider[] all = All(~0).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Pairs need no Rigidbody here. Unity sends trigger messages only when at
                    // least one of the two colliders has a Rigidbody.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) <= a.Radius + b.Radius) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            // Disabled MonoBehaviours are skipped here. Unity also sends trigger messages to
            // disabled MonoBehaviours.
            foreach (Component c in pair.a.gameObject.components.ToList()) if (c is MonoBehaviour m && m.isActiveAndEnabled) c.Send(message, pair.b);
            foreach (Component c in pair.b.gameObject.components.ToList()) if (c is MonoBehaviour m && m.isActiveAndEnabled) c.Send(message, pair.a);
        }
    }
}
