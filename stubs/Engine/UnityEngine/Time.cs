// Stands in for UnityEngine.Time: a simulated clock that the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        internal const double Tolerance = 1e-6;

        internal static double timeValue;          // scaled time
        internal static double unscaledTimeValue;  // host clock
        internal static double fixedTimeValue;
        internal static float deltaTimeValue;
        internal static float unscaledDeltaTimeValue;
        internal static bool inFixedStep;
        internal static int frameCountValue;

        public static int frameCount { get { return frameCountValue; } }

        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }
        public static float unscaledDeltaTime { get { return unscaledDeltaTimeValue; } }
        /// <summary>
        /// Advances only by EngineHost.FrameTime each frame, unlike Unity, where it reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = fixedTimeValue = 0;
            deltaTimeValue = unscaledDeltaTimeValue = 0f;
            inFixedStep = false;
            frameCountValue = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
