// Plain stand-in for the Unity engine's Time, on the frame runner's fixed 1/60 s step.
namespace UnityEngine
{
    public sealed class Time
    {
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get { return (float)Engine.timeD; } }
        public static float deltaTime { get { return (float)(Engine.Step * Engine.timeScale); } }
        public static int frameCount { get { return Engine.frameCount; } }
        /// <summary>Unscaled: 1/60 s more each frame, whatever timeScale is.</summary>
        public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }
}
