// Plain stand-in for the Unity engine's Debug: log lines go to Engine.Log; drawing does nothing.
namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
