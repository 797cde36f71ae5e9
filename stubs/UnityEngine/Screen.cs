// Plain stand-in for the Unity engine's Screen: a size the host sets (960 x 640 by default).
namespace UnityEngine
{
    public sealed class Screen
    {
        // stand-in's own: host API (the setters)
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
    }
}
