// Stand-in for the Unity engine (headless, no renderer): physics without a solver. Colliders are boxes
// (their world bounds ignore scale); triggers report enter and exit; rays hit the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Finds box overlaps and ray hits among enabled colliders on active objects; Step compares
    /// each step's trigger pairs with the previous set in overlaps to raise enter and exit.
    /// Rigidbody holds only a mass and never moves, unlike Unity's.
    /// </summary>
    public class Collider : Behaviour {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;

        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t; t = t.parent) if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        /// <summary>The world-axis box around the rotated collider box.</summary>
        internal void Bounds(out Vector3 min, out Vector3 max) {
            Quaternion r = transform.rotation;
            Vector3 c = transform.position + r * center, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            Vector3 e = new Vector3(
                Math.Abs(ax.x) * size.x + Math.Abs(ay.x) * size.y + Math.Abs(az.x) * size.z,
                Math.Abs(ax.y) * size.x + Math.Abs(ay.y) * size.y + Math.Abs(az.y) * size.z,
                Math.Abs(ax.z) * size.x + Math.Abs(ay.z) * size.y + Math.Abs(az.z) * size.z) * 0.5f;
            min = c - e;
            max = c + e;
        }
    }

    public class Rigidbody : Component {
        public float mass = 1;
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    /// <summary>A perspective camera with a vertical field of view over the whole Screen.</summary>
    public class Camera : Behaviour {
        public float fieldOfView = 60;

        public Ray ScreenPointToRay(Vector3 position) {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Physics {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
        }

        /// <summary>After each fixed step: OnTriggerEnter/Exit to both sides of each pair that begins or stops overlapping.</summary>
        internal static void Step() {
            Collider[] all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            // Unity raises trigger messages only when one side has a Rigidbody; here any pair with
            // a trigger counts, except two colliders under the same root.
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].transform.root != all[j].transform.root && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var pair in now.Where(p => !overlaps.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
            foreach (var pair in overlaps.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) Notify(pair, "OnTriggerExit");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static bool Overlap(Collider a, Collider b) {
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            for (int i = 0; i < 3; i++) if (amax[i] < bmin[i] || bmax[i] < amin[i]) return false;
            return true;
        }

        static void Notify((Collider, Collider) pair, string message) {
            Deliver(pair.Item1, pair.Item2, message);
            Deliver(pair.Item2, pair.Item1, message);
        }

        static void Deliver(Collider self, Collider other, string message) {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(m, message, other);
        }

        /// <summary>The nearest collider on a layer in the mask, within maxDistance, whose box the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Colliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0)) {
                c.Bounds(out Vector3 min, out Vector3 max);
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++) {
                    if (Math.Abs(ray.direction[i]) < 1e-6f) {
                        if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) near = far + 1;
                        continue;
                    }
                    float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near > 0 && near < hit.distance) hit = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.collider;
        }
    }
}
