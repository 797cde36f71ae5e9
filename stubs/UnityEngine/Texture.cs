// Plain stand-in for the Unity engine's Texture and Texture2D: blank holders of a size (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Texture2D : Texture { }
}
