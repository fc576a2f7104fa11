// Stand-in for Unity's Time (UnityEngine): simulated time, advanced by Engine.Step one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, realtimeD, fixedTimeD, levelLoadD;
        static float m_DeltaTime, m_UnscaledDeltaTime, m_TimeScale = 1f;
        static int m_FrameCount;

        /// <summary>Game time (the fixed time while FixedUpdate runs, as in Unity).</summary>
        public static float time { get { return (float)(Engine.inFixed ? fixedTimeD : timeD); } }
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : m_DeltaTime; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float unscaledDeltaTime { get { return m_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static float fixedTime { get { return (float)fixedTimeD; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// There is no smoothing here: this is the last frame's scaled delta. Unity returns a
        /// smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return m_DeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadD); } }
        public static int frameCount { get { return m_FrameCount; } }
        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0 ? 0 : value; }
        }

        internal static void BeginFrame(float frame)
        {
            m_FrameCount++;
            m_UnscaledDeltaTime = frame;
            m_DeltaTime = frame * m_TimeScale;
            timeD += m_DeltaTime;
            unscaledTimeD += frame;
            realtimeD += frame;
        }

        internal static void ResetClock()
        {
            timeD = unscaledTimeD = realtimeD = fixedTimeD = levelLoadD = 0;
            m_DeltaTime = m_UnscaledDeltaTime = 0;
            m_TimeScale = 1f;
            m_FrameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
