// Plain stand-in for the Unity engine's Ray, RaycastHit and Physics: RaycastAll hits the enabled box
// colliders on active scene objects (their world boxes), nearest first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;

        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public float distance { get { return m_Distance; } }
    }

    public class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.m_active) continue;
                foreach (Component c in go.components)
                {
                    // Only box colliders are tested; Unity's RaycastAll hits colliders of every
                    // shape.
                    BoxCollider box = c as BoxCollider;
                    float distance;
                    if (box != null && !box.destroyed && box.enabled && Enter(ray, box.bounds, out distance))
                        hits.Add(new RaycastHit { m_Collider = box, m_Distance = distance });
                }
            }
            // Hits are sorted nearest first here; Unity leaves the order of RaycastAll results
            // undefined.
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }

        /// <summary>Where the ray enters the box (0 when it starts inside), by the slab test.</summary>
        static bool Enter(Ray ray, Bounds box, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
                float ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < la || oa > ha) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (la - oa) / da, t2 = (ha - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0 here; Unity's raycasts skip
            // colliders that contain the origin.
            distance = near;
            return near <= far;
        }
    }
}
