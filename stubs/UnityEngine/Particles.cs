// Plain stand-in for the Unity engine's ParticleEmitter and ParticleSystem: nothing is emitted, so an
// emitter holds no particles.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_Emit = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool emit { get { return m_Emit; } set { m_Emit = value; } }
        public int particleCount { get { return 0; } }

        public void Emit() { }
        public void ClearParticles() { }
    }

    public sealed class ParticleSystem : Component { }
}
