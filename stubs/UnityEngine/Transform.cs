// Plain stand-in for the Unity engine's Transform: a hierarchy of positions and scales.
// World position = parent.position + parent.lossyScale * localPosition (component-wise); a parent's
// rotation does not move its children (rotations are kept for looks and for Translate in Space.Self).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        Vector3 m_localPosition, m_localScale = Vector3.one;
        Quaternion m_localRotation = Quaternion.identity;

        internal Transform() { }

        internal Transform Root { get { return m_parent == null ? this : m_parent.Root; } }

        bool IsUnder(Transform t) { return this == t || (m_parent != null && m_parent.IsUnder(t)); }

        /// <summary>Setting it keeps the world position, rotation and scale; a parent inside its own
        /// hierarchy is refused with an error, as in Unity.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (value != null && value.Root == Root && value.IsUnder(this))
                {
                    Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
                    return;
                }
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                if (m_parent != null) m_parent.children.Remove(this);
                m_parent = value;
                if (value != null) value.children.Add(this);
                position = pos;
                rotation = rot;
                m_localScale = m_parent == null ? scale : Divide(scale, m_parent.lossyScale);
            }
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set { m_localPosition = m_parent == null ? value : Divide(value - m_parent.position, m_parent.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }

        /// <summary>
        /// Unlike Unity, this ignores the transform's own rotation: it only subtracts the world
        /// position and divides by the lossy scale, so a rotated transform gives a different local
        /// point here than in Unity.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return Divide(position - this.position, lossyScale);
        }

        /// <summary>A direct child by name (inactive ones too); "a/b" walks down.</summary>
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform GetChild(int index) { return children[index]; }
        public int GetChildCount() { return children.Count; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
