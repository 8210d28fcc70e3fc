// Stand-in for the Unity engine: Time, advanced by the player loop with a fixed or a real step.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_lastReal, s_unscaled;
        static bool s_fixed;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => s_fixed ? (float)s_unscaled : (float)s_clock.Elapsed.TotalSeconds;

        internal static void Advance(float step)
        {
            double now = s_clock.Elapsed.TotalSeconds;
            s_fixed = step > 0f;
            float dt = s_fixed ? step : (float)System.Math.Min(now - s_lastReal, 1f / 3f);
            s_lastReal = now;
            s_unscaled += dt;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        // The clock and frame count go on: programs started one after another in one process (the tests') keep the game's
        // statics, and a time one of them holds (ObservableNGUITrigger's last click) must not lie ahead of the next one's clock.
        internal static void Reset()
        {
            s_lastReal = s_clock.Elapsed.TotalSeconds;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
