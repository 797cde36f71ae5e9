// Plain stand-in for the Unity engine's GUIText, TextMesh and TextAnchor: holders of their text.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's TextAnchor, this stub has no LowerRight value.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7
    }

    public sealed class GUIText : Behaviour
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] TextAnchor m_Anchor;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
    }
}
