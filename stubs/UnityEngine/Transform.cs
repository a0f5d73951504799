// Stands in for the engine's Transform: position, rotation and scale in a parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Links each transform to a parent and a child list and derives world position, rotation and
    /// lossy scale by walking up the parents; setting parent recomputes the local values so the
    /// world pose stays put.
    /// </summary>
    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;

        public Vector3 localPosition { get; set; }
        internal Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                if (ReferenceEquals(value, parentT))
                {
                    return;
                }
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                bool was = gameObject.activeInHierarchy;
                SetParent(value);
                if (value != null && value.gameObject.template)
                {
                    Engine.MakeTemplate(gameObject);
                }
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                if (was != gameObject.activeInHierarchy)
                {
                    Engine.Activation(gameObject, !was);
                }
            }
        }

        /// <summary>
        /// Unlike Unity's public SetParent(Transform), which keeps the world pose, this internal
        /// one only relinks and leaves the local values unchanged.
        /// </summary>
        internal void SetParent(Transform value)
        {
            if (parentT != null)
            {
                parentT.children.RemoveAll(x => ReferenceEquals(x, this));
            }
            parentT = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal Transform root { get { return parentT == null ? this : parentT.root; } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        /// <summary>
        /// Read-only here, unlike Unity, where eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null)
            {
                p = parentT.InverseTransformPoint(p);
            }
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            Vector3 s = localScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        // Along the object's own axes.
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        // About the object's own axes.
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetChildCount() { return children.Count; }

        internal bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, other))
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
