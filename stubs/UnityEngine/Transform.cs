// Stands in for the Unity engine, which these machines lack: position and place in the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        // ---- hierarchy

        // setting the parent keeps the world position, rotation and scale
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            for (var p = newParent; !ReferenceEquals(p, null); p = p.parentTransform)
                if (ReferenceEquals(p, this)) { Debug.LogError("Can't make a transform its own ancestor."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            AttachTo(newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = ReferenceEquals(parentTransform, null) ? new Vector3(1f, 1f, 1f) : parentTransform.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (owner != null) owner.UpdateActivation();
        }

        // moves this node under another without touching local values or activation
        internal void AttachTo(Transform newParent)
        {
            if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!ReferenceEquals(newParent, null)) newParent.children.Add(this);
        }

        internal void CopyLocal(Transform src)
        {
            localPos = src.localPos;
            localRot = src.localRot;
            localScl = src.localScl;
        }

        internal Transform root
        {
            get
            {
                var t = this;
                while (!ReferenceEquals(t.parentTransform, null)) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // a child by name, or a path of names through the children ("A/B/C")
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // the old name for Find
        public Transform FindChild(string name) { return Find(name); }

        // ---- local values

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        // ---- world values

        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = ReferenceEquals(parentTransform, null) ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTransform, null) ? localRot : parentTransform.rotation * localRot; }
            set { localRot = ReferenceEquals(parentTransform, null) ? value : Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        // the world scale, as the product of the local scales up the hierarchy
        public Vector3 lossyScale
        {
            // Unity takes lossyScale from the world matrix, so under a rotated parent with unequal
            // axis scales it differs from this per-axis product, which matches Unity only when no
            // rotation mixes the axes.
            get
            {
                if (ReferenceEquals(parentTransform, null)) return localScl;
                var p = parentTransform.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                // the inverse of scale, then rotation, then translation, composed up to the root
                var m = Matrix4x4.identity;
                for (var t = this; !ReferenceEquals(t, null); t = t.parentTransform)
                {
                    var s = t.localScl;
                    var r = Inverse(t.localRot);
                    var p = -(r * t.localPos);
                    var local = Matrix4x4.identity;
                    var cx = r * new Vector3(1f, 0f, 0f);
                    var cy = r * new Vector3(0f, 1f, 0f);
                    var cz = r * new Vector3(0f, 0f, 1f);
                    local.m00 = cx.x / s.x; local.m01 = cy.x / s.x; local.m02 = cz.x / s.x; local.m03 = p.x / s.x;
                    local.m10 = cx.y / s.y; local.m11 = cy.y / s.y; local.m12 = cz.y / s.y; local.m13 = p.y / s.y;
                    local.m20 = cx.z / s.z; local.m21 = cy.z / s.z; local.m22 = cz.z / s.z; local.m23 = p.z / s.z;
                    m = m * local;
                }
                return m;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localRot * new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z) + localPos;
            return ReferenceEquals(parentTransform, null) ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = ReferenceEquals(parentTransform, null) ? p : parentTransform.InverseTransformPoint(p);
            v = Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        // ---- moving

        // moves by the translation in world axes
        public void Translate(Vector3 translation, Space relativeTo)
        {
            // relativeTo is ignored and the move is always along world axes; that matches Unity
            // for Space.World, the only member this stub's Space has, while Unity's Space also has
            // Self, which moves along the object's own axes.
            position = position + translation;
        }

        // turns by the angles (degrees) about its own axes
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, new Vector3(0f, 1f, 0f));
        }

        // ---- helpers

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return Quaternion.identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }

    public enum Space { World = 0 }
}
