// Plain stand-in for the Unity engine's Camera: a full-screen camera that maps screen points to the world
// as an orthographic one does (rotation ignored, looking down +z): world = position + (screen - screen
// size / 2) / (Screen.height / 2) * orthographicSize, and screen z = world z - camera z.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_FieldOfView = 60f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.m_active || go.tag != "MainCamera") continue;
                    foreach (Component c in go.components)
                        if (c is Camera && !c.destroyed && ((Camera)c).enabled) return (Camera)c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }
        /// <summary>Nothing renders here: the main camera stands for the one rendering.</summary>
        public static Camera current { get { return main; } }

        float UnitsPerPixel { get { return m_OrthographicSize / (Screen.height / 2f); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * k, cam.y + (position.y - Screen.height / 2f) * k, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - cam.x) / k + Screen.width / 2f, (position.y - cam.y) / k + Screen.height / 2f, position.z - cam.z);
        }

        /// <summary>From the screen point on the camera's plane, straight ahead (+z).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }
}
