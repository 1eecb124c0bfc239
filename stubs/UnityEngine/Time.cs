// Stand-in for Unity's Time: simulated time, stepped by Engine.Step with a fixed deltaTime.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; } = 1f / 30f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
        }
    }
}
