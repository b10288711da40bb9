// Stand-in for the Unity engine's Transform: the hierarchy, with world position, rotation and
// scale kept consistent with the local ones.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public IEnumerator GetEnumerator()
        {
            List<Transform> live = new List<Transform>();
            foreach (Transform c in children) if (c) live.Add(c);
            return live.GetEnumerator();
        }

        public Transform root { get { Transform t = this; while (t.parentT) t = t.parentT; return t; } }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
                SetParentLocal(value);
                position = p; rotation = r;
                Vector3 ps = value ? value.lossyScale : Vector3.one;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        internal void SetParentLocal(Transform value)
        {
            if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
            parentT = value;
            if (!ReferenceEquals(value, null)) value.children.Add(this);
        }

        /// <summary>
        /// This scale is the plain product of the local scales up the chain, so a rotated child
        /// under an unevenly scaled parent keeps its own axes, where Unity's lossyScale would mix
        /// them.
        /// </summary>
        public Vector3 lossyScale { get { return parentT ? Vector3.Scale(parentT.lossyScale, localScale) : localScale; } }

        public Vector3 position
        {
            get { return parentT ? parentT.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentT ? parentT.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return parentT ? parentT.rotation * localRotation : localRotation; }
            set { localRotation = parentT ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// Points are scaled by lossyScale and then turned, so under a rotated, unevenly scaled
        /// parent this stub drops the skew that Unity's full matrix keeps.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }

        public void LookAt(Vector3 target, Vector3 worldUp) { if (target != position) rotation = Quaternion.LookRotation(target - position, worldUp); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        /// <summary>Turns by angle radians about an axis of its own.</summary>
        public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }

        public void DetachChildren() { foreach (Transform c in new List<Transform>(children)) c.parent = null; }

        /// <summary>The descendant at a '/' path, active or not; null for an empty or unknown path.</summary>
        public Transform FindChild(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }
}
