// Stand-in for Unity's Time: game time advances one fixed step a frame, set by the frame loop in Engine.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static float step = 1f / 30f;
        internal static float scaledTime;
        internal static float unscaledTime;
        internal static int frames;

        public static float timeScale = 1f;

        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return step * timeScale; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float fixedDeltaTime { get { return step; } set { } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return scaledTime - Engine.levelLoadTime; } }
        public static int frameCount { get { return frames; } }
    }
}
