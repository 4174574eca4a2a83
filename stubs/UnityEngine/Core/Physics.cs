// Stand-in for Unity's UnityEngine.Physics: ray casts against the boxes of active, enabled colliders.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            var best = float.PositiveInfinity;
            foreach (var go in Host.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components)
                {
                    if (c is Collider collider && collider.enabled)
                    {
                        var t = Hit(ray, collider);
                        if (t < best)
                        {
                            best = t;
                            // Only the collider is filled in; Unity also sets the hit point,
                            // normal and distance.
                            hitInfo.collider = collider;
                        }
                    }
                }
            }
            return hitInfo.collider != null;
        }

        // Distance along the ray to the collider's oriented box, or infinity.
        static float Hit(Ray ray, Collider collider)
        {
            var box = collider as BoxCollider;
            // Non-box colliders count as unit cubes here, not their own shape.
            var size = box != null ? box.size : new Vector3(1, 1, 1);
            var m = collider.transform.localToWorldMatrix;
            var centre = m.MultiplyPoint(box != null ? box.center : Vector3.zero);
            var axes = new[] { m.MultiplyVector(new Vector3(size.x, 0, 0)), m.MultiplyVector(new Vector3(0, size.y, 0)), m.MultiplyVector(new Vector3(0, 0, size.z)) };
            var half = new float[3];
            for (var i = 0; i < 3; i++)
            {
                half[i] = axes[i].magnitude / 2;
            }
            for (var i = 0; i < 3; i++)
            {
                if (half[i] == 0)
                {
                    var n = Cross(axes[(i + 1) % 3], axes[(i + 2) % 3]);
                    axes[i] = n.magnitude == 0 ? new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0) : n;
                }
            }
            float near = 0, far = float.PositiveInfinity;
            var d = centre - ray.origin;
            for (var i = 0; i < 3; i++)
            {
                var axis = axes[i].normalized;
                var e = Vector3.Dot(axis, d);
                var f = Vector3.Dot(axis, ray.direction);
                if (Math.Abs(f) < 1e-7f)
                {
                    if (Math.Abs(e) > half[i])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                var t1 = (e - half[i]) / f;
                var t2 = (e + half[i]) / f;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return float.PositiveInfinity;
                }
            }
            // A ray starting inside a box hits it at 0 here; Unity skips colliders that contain
            // the ray origin.
            return near;
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }
}
