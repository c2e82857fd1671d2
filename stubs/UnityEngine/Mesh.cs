// Stands in for the Unity engine, which these machines lack: a mesh as its arrays of vertex data and
// triangles (in one or more sub-meshes), with the plain sums over them (bounds, normals, combining).
using System.Collections.Generic;

namespace UnityEngine
{
    // which bones move a vertex, and how much; the stand-in only carries these along
    public struct BoneWeight
    {
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uv1 = new Vector2[0];
        Vector2[] uv2s = new Vector2[0];
        Vector4[] tans = new Vector4[0];
        Color[] cols = new Color[0];
        BoneWeight[] weights = new BoneWeight[0];
        Matrix4x4[] poses = new Matrix4x4[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        // the box around the vertices, as last worked out
        Vector3 boundsMin, boundsMax;

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uv1); } set { uv1 = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uv2s); } set { uv2s = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
        public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(poses); } set { poses = Copy(value); } }

        // the same colours, as bytes
        public Color32[] colors32
        {
            get
            {
                Color32[] c = new Color32[cols.Length];
                for (int i = 0; i < c.Length; i++)
                    c[i] = cols[i];
                return c;
            }
            set
            {
                cols = new Color[value != null ? value.Length : 0];
                for (int i = 0; i < cols.Length; i++)
                    cols[i] = value[i];
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                    subMeshes.Add(new int[0]);
                if (value >= 1 && subMeshes.Count > value)
                    subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        // every triangle, sub-mesh after sub-mesh; setting makes them one sub-mesh
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subMeshes)
                    all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                subMeshes = new List<int[]> { Copy(value) };
            }
        }

        public int[] GetTriangles(int submesh) { return Copy(subMeshes[submesh]); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh >= subMeshes.Count)
                subMeshCount = submesh + 1;
            subMeshes[submesh] = Copy(triangles);
        }

        // empties the vertex data and the triangles
        public void Clear()
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            uv1 = new Vector2[0];
            uv2s = new Vector2[0];
            tans = new Vector4[0];
            cols = new Color[0];
            weights = new BoneWeight[0];
            subMeshes = new List<int[]> { new int[0] };
            boundsMin = boundsMax = Vector3.zero;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                boundsMin = boundsMax = Vector3.zero;
                return;
            }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 v in verts)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            boundsMin = lo;
            boundsMax = hi;
        }

        // each vertex's normal: the sum of the faces around it (weighted by their area), made unit length
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            foreach (int[] s in subMeshes)
            {
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    int a = s[i], b = s[i + 1], c = s[i + 2];
                    Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
                n[i].Normalize();
            norms = n;
        }

        // Reorders the data for the graphics card; the stand-in draws nothing, so the order it has serves.
        public void Optimize()
        {
        }

        // The given meshes, each moved by its matrix, as this one mesh with all their triangles in one
        // sub-mesh. Data that some of the meshes lack is left out of the result.
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector3> nrm = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<Color> c = new List<Color>();
            List<int> tri = new List<int>();
            bool allNormals = true, allUv = true, allColors = true;
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null)
                    continue;
                Matrix4x4 mat = ci.transform;
                int start = v.Count;
                foreach (Vector3 p in m.verts)
                    v.Add(mat.MultiplyPoint(p));
                allNormals &= m.norms.Length == m.verts.Length;
                allUv &= m.uv1.Length == m.verts.Length;
                allColors &= m.cols.Length == m.verts.Length;
                if (allNormals)
                {
                    Vector3 origin = mat.MultiplyPoint(Vector3.zero);
                    foreach (Vector3 d in m.norms)
                        nrm.Add((mat.MultiplyPoint(d) - origin).normalized);
                }
                if (allUv)
                    u.AddRange(m.uv1);
                if (allColors)
                    c.AddRange(m.cols);
                foreach (int[] s in m.subMeshes)
                    foreach (int i in s)
                        tri.Add(start + i);
            }
            Clear();
            verts = v.ToArray();
            if (allNormals) norms = nrm.ToArray();
            if (allUv) uv1 = u.ToArray();
            if (allColors) cols = c.ToArray();
            subMeshes = new List<int[]> { tri.ToArray() };
            RecalculateBounds();
        }

        // this mesh made the same as another (for baking a skinned mesh)
        internal void CopyFrom(Mesh other)
        {
            if (other == null)
            {
                Clear();
                return;
            }
            verts = Copy(other.verts);
            norms = Copy(other.norms);
            uv1 = Copy(other.uv1);
            uv2s = Copy(other.uv2s);
            tans = Copy(other.tans);
            cols = Copy(other.cols);
            weights = Copy(other.weights);
            poses = Copy(other.poses);
            subMeshes = new List<int[]>();
            foreach (int[] s in other.subMeshes)
                subMeshes.Add(Copy(s));
            boundsMin = other.boundsMin;
            boundsMax = other.boundsMax;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
