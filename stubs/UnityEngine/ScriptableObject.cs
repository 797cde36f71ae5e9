// Plain stand-in for the Unity engine's ScriptableObject (receives no messages here).

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>Every instance made, for Engine.Reset to destroy.</summary>
        internal static readonly System.Collections.Generic.List<ScriptableObject> made = new System.Collections.Generic.List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)System.Activator.CreateInstance(typeof(T), true);
            made.Add(instance);
            return instance;
        }
    }
}
