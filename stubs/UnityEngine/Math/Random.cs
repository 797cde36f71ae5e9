// Plain stand-in for the Unity engine's Random on System.Random: int Range excludes max, float Range includes it.
namespace UnityEngine
{
    public sealed class Random
    {
        static int m_seed = System.Environment.TickCount;
        static System.Random rng = new System.Random(m_seed);

        public static int seed
        {
            get { return m_seed; }
            set { m_seed = value; rng = new System.Random(value); }
        }

        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }
}
