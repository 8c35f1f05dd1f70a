// Stand-in for the Unity engine: an orthographic Camera.main looking straight down (screen x is
// world x, screen y is world z) and Physics.Raycast against the box colliders of active objects.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>Half the height of the view, in world units.</summary>
        public float orthographicSize = 15f;

        public static Camera main
        {
            get
            {
                // A camera whose enabled is false can be returned here, whereas Unity's
                // Camera.main takes only enabled cameras.
                foreach (var o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            var origin = new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y,
                                     eye.z + (position.y - Screen.height / 2f) * UnitsPerPixel);
            return new Ray(origin, new Vector3(0, -1, 0));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f,
                               (position.z - eye.z) / UnitsPerPixel + Screen.height / 2f, eye.y - position.y);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider : Collider { }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (var o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var box = (Collider)o;
                if (!box.enabled) continue;
                // Boxes are axis-aligned here, with rotation ignored and center added in world
                // units, whereas Unity places a BoxCollider's center and size in local space.
                Vector3 c = box.transform.position + box.center, half = Vector3.Scale(box.size, box.transform.lossyScale) / 2f;
                // Because tMin starts at 0, a ray that starts inside a box hits it at its origin,
                // whereas Unity's Raycast misses colliders that contain the origin.
                float tMin = 0f, tMax = float.PositiveInfinity;
                if (!Slab(ray.origin.x, ray.direction.x, c.x - half.x, c.x + half.x, ref tMin, ref tMax)) continue;
                if (!Slab(ray.origin.y, ray.direction.y, c.y - half.y, c.y + half.y, ref tMin, ref tMax)) continue;
                if (!Slab(ray.origin.z, ray.direction.z, c.z - half.z, c.z + half.z, ref tMin, ref tMax)) continue;
                if (tMin < nearest)
                {
                    nearest = tMin;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * tMin, collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(direction) < 1e-8f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }
    }
}
