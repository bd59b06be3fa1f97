// Stand-in for the Unity engine: a plain perspective camera and ray casts against colliders
// (capsules along their up axis, spheres and boxes taken as spheres). No simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float z = Math.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
            return new Vector3(Screen.width / 2f + local.x * Focal / z, Screen.height / 2f + local.y * Focal / z, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 local = new Vector3((screen.x - Screen.width / 2f) / Focal * screen.z, (screen.y - Screen.height / 2f) / Focal * screen.z, screen.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 local = new Vector3((screen.x - Screen.width / 2f) / Focal, (screen.y - Screen.height / 2f) / Focal, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 center { get; set; }

        internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }
        internal virtual float Radius { get { return 0.5f; } }
        internal virtual float HalfSegment { get { return 0f; } }

        /// <summary>Distance along the ray to this collider's surface, or null when missed.</summary>
        internal float? Hit(Ray ray)
        {
            Vector3 axis = transform.rotation * Vector3.up;
            Vector3 a = WorldCenter - axis * HalfSegment;
            float best = float.MaxValue;
            float? hit = null;
            // Walk the capsule's core segment and keep the nearest sphere the ray enters.
            const int steps = 16;
            for (int i = 0; i <= steps; i++)
            {
                Vector3 c = a + axis * (HalfSegment * 2f * i / steps);
                float along = Vector3.Dot(c - ray.origin, ray.direction);
                float d2 = (c - ray.GetPoint(along)).sqrMagnitude;
                if (d2 > Radius * Radius) continue;
                float half = (float)Math.Sqrt(Radius * Radius - d2);
                // A sphere wholly behind the ray's origin is not on the ray.
                if (along + half < 0f) continue;
                float enter = along - half;
                if (enter < 0f) enter = 0f;
                if (enter < best) { best = enter; hit = enter; }
                if (HalfSegment == 0f) break;
            }
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override float Radius { get { return radius; } }
        internal override float HalfSegment { get { return Math.Max(0f, height / 2f - radius); } }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders()
        {
            return Runtime.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
        }

        /// <summary>The nearest enabled collider of an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool any = false;
            foreach (Collider c in Colliders())
            {
                float? d = c.Hit(ray);
                if (d == null || d.Value > best) continue;
                best = d.Value;
                any = true;
                hitInfo = new RaycastHit { collider = c, distance = d.Value, point = ray.GetPoint(d.Value) };
            }
            return any;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c => Vector3.Distance(c.WorldCenter, position) <= radius + c.Radius).ToArray();
        }
    }
}
