// Stand-in for the Unity engine's Time: a fixed step per frame (never the wall clock), scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static double s_time, s_realtime, s_levelLoad;  // summed in double so long runs keep exact steps
        static float s_delta;
        static float s_timeScale = 1f, s_fixedDelta = 0.02f;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return EngineHost.InFixedUpdate ? s_fixedDelta : s_delta; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoad); } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }
        public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = value; } }

        internal static void Advance(float step)
        {
            s_delta = step * s_timeScale;
            s_time += s_delta;
            s_realtime += step;
        }

        internal static void LevelLoaded() { s_levelLoad = s_time; }

        // Whether game time has reached t (within float rounding of the summed steps).
        internal static bool Reached(float t) { return s_time + 1e-5 >= t; }

        internal static void Reset()
        {
            s_time = s_realtime = s_levelLoad = 0.0;
            s_delta = 0f;
            s_timeScale = 1f; s_fixedDelta = 0.02f;
        }
    }
}
