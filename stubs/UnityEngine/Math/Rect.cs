// Plain stand-in for the Unity engine's Rect (a holder of values).
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
    }
}
