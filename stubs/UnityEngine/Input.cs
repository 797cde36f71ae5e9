// Plain stand-in for the Unity engine's Input, Touch and TouchPhase: the touches are the ones the host set
// with Engine.SetTouches; no keyboard is attached.
namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { Escape = 27, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        readonly int m_fingerId;
        readonly Vector2 m_position;
        readonly TouchPhase m_phase;

        // stand-in's own: host API
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            m_fingerId = fingerId;
            m_position = position;
            m_phase = phase;
        }

        public int fingerId { get { return m_fingerId; } }
        public Vector2 position { get { return m_position; } }
        public TouchPhase phase { get { return m_phase; } }
    }

    public sealed class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>Button 0 goes up on a frame whose touch is Ended or Canceled.</summary>
        public static bool GetMouseButtonUp(int button)
        {
            if (button != 0) return false;
            foreach (Touch t in touches) if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) return true;
            return false;
        }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static string inputString { get { return ""; } }
    }
}
