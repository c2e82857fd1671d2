// Stands in for the Unity engine, which these machines lack: the colliders. They keep their settings,
// and a ray tested against one collider meets its shape where the stand-in knows the shape (a box, a
// mesh's triangles); the scene-wide casts in Physics test each of them.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || transform == null)
                return false;
            // The ray in the collider's own space. The map from world to local space keeps a point's
            // place along a line, so the distance along the world ray (its direction has length one)
            // is the same number t along the local one.
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float t;
            if (!HitLocal(o, d, out t) || t < 0f || t > maxDistance)
                return false;
            hitInfo.point = transform.TransformPoint(o + d * t);
            hitInfo.collider = this;
            return true;
        }

        // the nearest t >= 0 where o + d * t meets the shape; a collider of no known shape meets nothing
        internal virtual bool HitLocal(Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override bool HitLocal(Vector3 o, Vector3 d, out float t)
        {
            // the slab test: the ray is inside the box where it is inside all three slabs
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            t = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ca = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) * 0.5f;
                float lo = ca - half, hi = ca + half;
                if (System.Math.Abs(da) < 1e-12f)
                {
                    if (oa < lo || oa > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2)
                {
                    float s = t1; t1 = t2; t2 = s;
                }
                if (t1 > near)
                    near = t1;
                if (t2 < far)
                    far = t2;
                if (near > far)
                    return false;
            }
            if (far < 0f)
                return false;
            // a ray that starts inside the box meets it where it starts
            t = near > 0f ? near : 0f;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override bool HitLocal(Vector3 o, Vector3 d, out float t)
        {
            t = float.PositiveInfinity;
            Mesh mesh = sharedMesh;
            if (mesh == null || mesh.vertices == null || mesh.triangles == null)
                return false;
            Vector3[] v = mesh.vertices;
            int[] tri = mesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], b = v[tri[i + 1]], c = v[tri[i + 2]];
                // where the line meets the triangle's plane, by barycentric coordinates
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (System.Math.Abs(det) < 1e-12f)
                    continue;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f)
                    continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0f || u + w > 1f)
                    continue;
                float ti = Vector3.Dot(e2, q) / det;
                if (ti >= 0f && ti < t)
                    t = ti;
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
    }
}
