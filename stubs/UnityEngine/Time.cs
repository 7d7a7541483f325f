// Stand-in of the Unity engine (not the engine): Time, driven by the player loop (EngineHost.FrameStep gives a fixed step).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_Realtime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return PlayerLoop.s_InFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>Real seconds since start; with a fixed frame step it is the sum of the steps, so runs repeat.</summary>
        public static float realtimeSinceStartup { get { return EngineHost.FrameStep > 0f ? s_Realtime : (float)PlayerLoop.s_Clock.Elapsed.TotalSeconds; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_Realtime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
        }

        /// <summary>Advances the clocks by one frame of the given real length.</summary>
        internal static void NextFrame(float realDelta)
        {
            s_FrameCount++;
            s_Realtime += realDelta;
            s_UnscaledDeltaTime = realDelta;
            s_UnscaledTime += realDelta;
            s_DeltaTime = (realDelta > maximumDeltaTime ? maximumDeltaTime : realDelta) * s_TimeScale;
            s_Time += s_DeltaTime;
        }
    }
}
