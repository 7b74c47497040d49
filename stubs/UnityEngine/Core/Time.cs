// Stand-in for Unity's Time: frame time advanced by the host's frames, scaled by timeScale.
using System;

namespace UnityEngine
{
    public static class Time
    {
        // Kept in double so long runs do not drift; read as float like Unity's.
        internal static double timeValue;
        internal static double fixedTimeValue;
        internal static double unscaledTimeValue;
        internal static float frameDelta;
        internal static float unscaledFrameDelta;
        internal static int frame;
        internal static bool inFixedStep;

        private static float _timeScale = 1f;

        /// <summary>Scaled seconds since the start; inside FixedUpdate, the time of the fixed step.</summary>
        public static float time
        {
            get { return (float)(inFixedStep ? fixedTimeValue : timeValue); }
        }

        /// <summary>Scaled seconds of this frame; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float unscaledTime
        {
            get { return (float)unscaledTimeValue; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledFrameDelta; }
        }

        /// <summary>0 stops scaled time and the fixed steps; unscaled time goes on.</summary>
        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float delta)
        {
            frame++;
            unscaledFrameDelta = delta;
            unscaledTimeValue += delta;
            frameDelta = delta * _timeScale;
            timeValue += frameDelta;
        }

        internal static void Reset()
        {
            timeValue = 0;
            fixedTimeValue = 0;
            unscaledTimeValue = 0;
            frameDelta = 0f;
            unscaledFrameDelta = 0f;
            frame = 0;
            inFixedStep = false;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
