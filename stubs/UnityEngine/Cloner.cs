// Part of the engine stand-in: Object.Instantiate. Clones a GameObject hierarchy with its components and the
// fields Unity would serialize (public, or [SerializeField]; not [NonSerialized], readonly or const), walking
// up the type chain. References into the original hierarchy point into the clone; arrays, List<T> and
// [Serializable] classes are copied; other references are kept. Then the clone is woken.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate runs in two passes: CloneTree first makes every GameObject and live component of
    /// the hierarchy and records each original-to-clone pair in map, so that CopyFields, run
    /// afterwards on each component but Transform, can redirect references wherever they point in
    /// the hierarchy. Serialized picks the field types that are copied; TryCopy keeps value types
    /// and strings, swaps mapped Objects, rebuilds arrays and lists item by item, builds
    /// serializable classes anew, and stops past depth 7. MonoBehaviours are woken after all fields
    /// are set, or queued while the engine defers waking.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<MonoBehaviour> made = new List<MonoBehaviour>();
            GameObject root = CloneTree(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            foreach (MonoBehaviour mb in made)
            {
                if (Engine.deferDepth > 0) { mb.pendingWake = true; Engine.pendingWake.Add(mb); }
                else if (!mb.destroyed && mb.gameObject.m_active) Engine.Wake(mb);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<MonoBehaviour> made)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.m_active = src.m_active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
                if (copy is MonoBehaviour) made.Add((MonoBehaviour)copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, made);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object value;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out value)) f.SetValue(dst, value);
                }
        }

        static bool Serialized(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsValueType) return !t.IsGenericType;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsList(t.GetElementType()) && !t.GetElementType().IsArray && Serialized(t.GetElementType());
            if (IsList(t)) return Serialized(t.GetGenericArguments()[0]) && !t.GetGenericArguments()[0].IsArray;
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (!Serialized(type) || depth > 7) return false;
            if (value == null || type.IsValueType || type == typeof(string)) return true;
            Object obj = value as Object;
            if (obj != null || value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped)) result = mapped;
                return true;
            }
            if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList from = (IList)value;
                IList to = type.IsArray ? Array.CreateInstance(elem, from.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < from.Count; i++)
                {
                    object item;
                    TryCopy(from[i], elem, map, depth + 1, out item);
                    if (type.IsArray) to[i] = item; else to.Add(item);
                }
                result = to;
                return true;
            }
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map, depth + 1);
            result = copy;
            return true;
        }
    }
}
