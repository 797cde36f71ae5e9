// Plain stand-in for the Unity engine's Object: names, "fake null" once destroyed, Instantiate, Destroy, finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string m_name = "";

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : m_name; }
            set { if (this is Component) ((Component)this).gameObject.name = value; else m_name = value; }
        }

        internal Object Copy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        /// <summary>Destroys at the end of the frame (after t scaled seconds when t &gt; 0).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Engine.timeD + t));
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj, true); }

        /// <summary>Keeps the object's root GameObject (and so its children) through level loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null) go.transform.Root.gameObject.keep = true;
        }

        /// <summary>The first active scene object of the type, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindSceneObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every object of the type on an active GameObject in the scene (no assets).</summary>
        public static Object[] FindSceneObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.active) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
