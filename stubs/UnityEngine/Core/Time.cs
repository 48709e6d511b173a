// Stand-in for the Unity engine's Time (stubs/): game time advanced by Engine.Step, never the wall clock.
// Inside the fixed step, deltaTime and time give the fixed values, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        // Tolerance for comparing accumulated times (1/60 s steps do not add up exactly).
        internal const double Epsilon = 1e-6;

        internal static double s_Time, s_FixedTime, s_UnscaledTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;

        public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get { return (float)s_FixedTime; } }

        public static float timeScale { get; set; } = 1f;

        public static float unscaledTime { get { return (float)s_UnscaledTime; } }

        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
