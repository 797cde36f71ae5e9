// Plain stand-in for the Unity engine's GameObject (Unity 3 semantics: `active` is the object's own flag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal bool isAsset;  // built by Engine.BuildPrefab: never in the scene, never woken
        internal bool keep;     // DontDestroyOnLoad on this root
        Transform m_transform;

        /// <summary>
        /// Any string can be stored here, while Unity throws on assigning a tag that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            m_transform = (Transform)Attach(new Transform());
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>Unity 3: sets the own flag; Awake (first time), OnEnable and OnDisable follow it.</summary>
        public bool active
        {
            get { return m_active; }
            set
            {
                if (m_active == value || destroyed) return;
                m_active = value;
                if (isAsset) return;
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (m_active != value) break;
                    if (mb == null || mb.pendingWake || mb.destroyed) continue;
                    if (value) Engine.Wake(mb);
                    else
                    {
                        Engine.StopCoroutines(mb, null);
                        Engine.Disable(mb);
                    }
                }
            }
        }

        /// <summary>Children first, then this object: its OnEnable sees its children already set, and a
        /// child it switches off there stays off.</summary>
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
            active = state;
        }

        internal Component Attach(Component c)
        {
            c.m_gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.AddBehaviour((MonoBehaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = Attach((Component)Activator.CreateInstance(componentType, true));
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !isAsset)
            {
                // While a scene or prefab builder runs, Awake is held back until the build ends,
                // unlike Unity, where AddComponent on an active object runs Awake before it
                // returns.
                if (Engine.deferDepth > 0) { mb.pendingWake = true; Engine.pendingWake.Add(mb); }
                else if (m_active) Engine.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        /// <summary>Self first, then descendants depth first; active objects only.</summary>
        public Component GetComponentInChildren(Type type)
        {
            if (m_active)
            {
                Component c = GetComponent(type);
                if (c != null) return c;
            }
            foreach (Transform child in transform.children)
            {
                Component c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive) where T : Component
        {
            if (m_active || includeInactive)
                foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)c);
            foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>An active scene object by name, or by a path "A/B/C": A anywhere, then children by name.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != path[0] || (!go.m_active && path.Length > 1)) continue;
                Transform t = go.transform;
                for (int i = 1; i < path.Length && t != null; i++) t = t.FindChild(path[i]);
                if (t != null && t.gameObject.m_active) return t.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws for a tag missing from the project's tag list.
            foreach (GameObject go in Engine.SceneObjects()) if (go.m_active && go.tag == tag) found.Add(go);
            return found.ToArray();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>Nothing is drawn, so sampling a pose changes nothing.</summary>
        public void SampleAnimation(AnimationClip animation, float time) { }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>Calls the method on every script of this (active) object; logs when none has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!m_active) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Engine.Send((MonoBehaviour)c, methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
