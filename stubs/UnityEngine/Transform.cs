// Stand-in for the Unity engine's Transform: a real hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
        Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
        Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotations, so a rotated parent with
            // non-uniform scale gives another value than Unity, which derives lossyScale from the
            // world matrix.
            get { return (object)m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = FromTo(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = FromTo(Vector3.right, value); } }

        // Setting the parent keeps the world pose, as the engine does.
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if ((object)newParent == (object)m_parent) return;
            for (Transform t = newParent; (object)t != null; t = t.m_parent)
                if ((object)t == this) { Debug.LogError("Cannot parent " + name + " under its own child"); return; }
            Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            m_parent = newParent;
            if ((object)newParent != null) newParent.m_children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                if ((object)newParent != null)
                {
                    Vector3 ps = newParent.lossyScale;
                    m_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                }
                else m_localScale = s;
            }
            if ((object)m_go != null && !m_go.m_destroyed) EngineHost.Refresh(m_go);
        }

        public Transform root
        {
            get { Transform t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; }
        }

        public int childCount { get { return m_children.Count; } }
        public int GetChildCount() { return m_children.Count; }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
        /// which throws a UnityException reporting that the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }

        // Find: a direct child by name, or a path of names "a/b".
        internal Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (c.m_go.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        // Points and directions between local and world space.
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localPosition + m_localRotation * Mul(m_localScale, p);
            return (object)m_parent == null ? v : m_parent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 l = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return new Vector3(Div(l.x, m_localScale.x), Div(l.y, m_localScale.y), Div(l.z, m_localScale.z));
        }

        internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        // Movement
        // Moves along the object's own axes.
        public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

        // Turns by Euler angles (degrees) about the object's own axes.
        public void Rotate(float xAngle, float yAngle, float zAngle) { m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        // Rotates about a world axis through a world point, by degrees.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // The obsolete Unity 4 forms: a world (RotateAround) or local (RotateAroundLocal) axis through the
        // object's own position, angle in radians.
        public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
        public void RotateAroundLocal(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // The shortest rotation turning 'from' onto 'to'.
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            if (b.sqrMagnitude < 1e-10f) return new Quaternion(0f, 0f, 0f, 1f);
            Vector3 axis = Vector3.Cross(a, b);
            float dot = Vector3.Dot(a, b);
            if (axis.sqrMagnitude < 1e-10f)
            {
                if (dot > 0f) return new Quaternion(0f, 0f, 0f, 1f);
                Vector3 perp = Vector3.Cross(a, new Vector3(1f, 0f, 0f));
                if (perp.sqrMagnitude < 1e-6f) perp = Vector3.Cross(a, new Vector3(0f, 1f, 0f));
                return Quaternion.AngleAxis(180f, perp);
            }
            float angle = (float)System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, dot))) * Mathf.Rad2Deg;
            return Quaternion.AngleAxis(angle, axis);
        }
    }
}
