// Stand-in for Unity's Time: game and real clocks, driven only by Engine.Step.
namespace UnityEngine {
    public class Time {
        internal static double timeD;
        internal static double realtimeD;
        static float scale = 1f;

        public static float time {
            get { return (float)timeD; }
        }

        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Only returns the stored field, so it moves just when engine code sets it, whereas
        /// Unity's follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup {
            get { return (float)realtimeD; }
        }

        public static float timeScale {
            get { return scale; }
            set {
                if ( value < 0f ) {
                    throw new System.ArgumentException( "Time.timeScale must not be negative." );
                }
                scale = value;
            }
        }

        public static int frameCount { get; internal set; }

        internal static void Reset() {
            timeD = 0;
            realtimeD = 0;
            scale = 1f;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
