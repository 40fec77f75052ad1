// Stand-in for the Unity engine (UnityEngine): Time (fixed frames of EngineHost.FrameTime), Application and Debug. Not the real engine.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Every frame lasts exactly EngineHost.FrameTime; Unity measures real frame time and caps
        /// deltaTime at Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledTimeD += EngineHost.FrameTime;
            timeD += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            timeD = unscaledTimeD = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
    }

    /// <summary>Writes to stderr; errors also go into EngineHost.Errors.</summary>
    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
            EngineHost.Errors.Add(new Exception(Convert.ToString(message)));
        }
    }
}
