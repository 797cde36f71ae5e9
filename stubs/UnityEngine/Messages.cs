// Part of the engine stand-in's own frame runner: the objects alive, the messages Unity sends to scripts
// (found by name on the most derived declaration, any access), waking and destroying.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static int deferDepth;
        static List<GameObject> capture;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (capture != null) capture.Add(go);
        }

        internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

        /// <summary>Scene objects (no assets, none destroyed) in creation order.</summary>
        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => !go.destroyed && !go.isAsset);
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && !mb.pendingWake && mb.m_enabled && mb.gameObject.m_active && !mb.gameObject.isAsset;
        }

        internal static void WakePending()
        {
            MonoBehaviour[] list = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.pendingWake) continue;
                mb.pendingWake = false;
                if (!mb.destroyed && mb.gameObject.m_active && !mb.gameObject.isAsset) Wake(mb);
            }
        }

        /// <summary>Awake the first time, then OnEnable when enabled.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.m_enabled && !mb.destroyed && mb.gameObject.m_active) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enabledLive) return;
            mb.enabledLive = true;
            Send(mb, "OnEnable", null);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledLive) return;
            mb.enabledLive = false;
            Send(mb, "OnDisable", null);
        }

        /// <summary>The most derived method of that name taking none or one argument, any access.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the method if the script has it; an exception is logged and the frame goes on.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            try { m.Invoke(mb, n == 1 ? new object[] { arg } : null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Destroys now: OnDisable and OnDestroy (when messages), then the object reads as null.</summary>
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, messages);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, messages && !go.isAsset);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component)
            {
                DestroyComponent((Component)obj, messages && !((Component)obj).gameObject.isAsset);
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool messages)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
                if (messages)
                {
                    Disable(mb);
                    if (mb.awoken) Send(mb, "OnDestroy", null);
                }
            }
            c.destroyed = true;
        }
    }
}
