// Plain stand-in for the Unity engine's Renderer, MeshRenderer and LineRenderer: holders of their values
// (nothing is drawn). A renderer's bounds are a unit box scaled by the transform, at its position.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new Material[] { value }; }
        }

        /// <summary>The first material; a blank one is made when there is none.</summary>
        public Material material { get { Ensure(); return m_Materials[0]; } set { sharedMaterial = value; } }
        public Material[] materials { get { Ensure(); return m_Materials; } set { m_Materials = value; } }

        void Ensure() { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null); }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.identity; } }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        public void SetColors(Color start, Color end) { }
        public void SetPosition(int index, Vector3 position) { }
    }
}
