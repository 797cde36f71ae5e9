// Plain stand-in for the Unity engine's Animation, AnimationState, AnimationClip and WrapMode: there is
// no art, so each state asked for by name is a blank one second clip; playing changes nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1 }

    public sealed class AnimationClip : Object { }

    public sealed class AnimationState
    {
        readonly AnimationClip m_Clip;

        internal AnimationState(string name) { m_Clip = new AnimationClip { name = name }; speed = 1f; }

        public AnimationClip clip { get { return m_Clip; } }
        public float length { get { return 1f; } }
        public float speed { get; set; }
        public float time { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state)) m_States[name] = state = new AnimationState(name);
                return state;
            }
        }

        public bool Play() { return true; }
        public bool Play(string animation) { return this[animation] != null; }
        public void Stop() { }
    }
}
