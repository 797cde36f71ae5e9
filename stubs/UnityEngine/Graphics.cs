// Plain stand-in for the Unity engine's Graphics, Gizmos, GUI and RenderSettings: nothing is drawn; the
// settings hold their values (the skybox is a blank material).
namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public sealed class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public sealed class RenderSettings : Object
    {
        static Material m_Skybox;

        public static Material skybox
        {
            get { if (m_Skybox == null) m_Skybox = new Material((Shader)null) { name = "Skybox" }; return m_Skybox; }
            set { m_Skybox = value; }
        }
    }
}
