// Plain stand-in for the Unity engine's ScriptableObject (receives no messages here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T made = (T)System.Activator.CreateInstance(typeof(T), true);
            Engine.scriptables.Add(made);
            return made;
        }
    }

    public static partial class Engine
    {
        /// <summary>The ScriptableObjects made since the last Reset, which destroys them too.</summary>
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
    }
}
