// Plain stand-in for the Unity engine's AudioClip and AudioSource: nothing is heard, but a playing
// source's time advances with scaled game time (times its pitch); a clip that is not looped ends at its
// length (time stays there, isPlaying turns false), a looped one wraps.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        readonly float m_Length = 3f;

        // stand-in's own: host API (there is no art: a blank clip of a given length, 3 s by default)
        public AudioClip(string name) : this(name, 3f) { }
        public AudioClip(string name, float length) { this.name = name; m_Length = length; }

        public float length { get { return m_Length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_IgnoreListenerVolume;
        bool m_Playing;
        double m_Position, m_At;

        public AudioClip clip { get { return m_Clip; } set { Advance(); m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { Advance(); m_Loop = value; } }
        public bool ignoreListenerVolume { get { return m_IgnoreListenerVolume; } set { m_IgnoreListenerVolume = value; } }

        public bool isPlaying { get { Advance(); return m_Playing; } }

        public float time
        {
            get
            {
                Advance();
                if (m_Clip == null) return 0f;
                return (float)(m_Loop && m_Clip.length > 0 ? m_Position % m_Clip.length : m_Position);
            }
        }

        /// <summary>Plays the clip from its start (nothing without a clip).</summary>
        public void Play()
        {
            Advance();
            if (m_Clip == null) return;
            m_Position = 0;
            m_Playing = true;
        }

        public void Stop()
        {
            Advance();
            m_Playing = false;
            m_Position = 0;
        }

        /// <summary>Nothing is heard; the source's own clip and time are not touched.</summary>
        public void PlayOneShot(AudioClip clip) { }

        void Advance()
        {
            if (m_Playing && m_Clip != null)
            {
                m_Position += (Engine.timeD - m_At) * m_Pitch;
                if (!m_Loop && m_Position >= m_Clip.length)
                {
                    m_Position = m_Clip.length;
                    m_Playing = false;
                }
            }
            m_At = Engine.timeD;
        }
    }
}
