// Stand-in for the Unity engine API: Time, advanced by the host one frame at a time.
// deltaTime is the frame's seconds times timeScale; realtimeSinceStartup counts unscaled seconds.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
