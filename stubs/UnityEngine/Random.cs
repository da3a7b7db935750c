// Stand-in for Unity's Random: System.Random underneath, seeded from the clock at each start;
// setting seed starts it again from that seed.
namespace UnityEngine {
    public static class Random {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random( s_Seed );

        public static int seed {
            get { return s_Seed; }
            set {
                s_Seed = value;
                s_Rng = new System.Random( value );
            }
        }

        // In [0, 1], both ends included.
        public static float value {
            get { return (float)( s_Rng.Next( 0, 16777217 ) / 16777216.0 ); }
        }

        public static float Range( float min, float max ) {
            return min + ( max - min ) * value;
        }

        // max is exclusive; min when they are equal.
        public static int Range( int min, int max ) {
            if ( min == max ) {
                return min;
            }
            if ( max > min ) {
                return s_Rng.Next( min, max );
            }
            return max + 1 + s_Rng.Next( 0, min - max );
        }

        public static Vector3 insideUnitSphere {
            get {
                while ( true ) {
                    Vector3 p = new Vector3( Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ) );
                    if ( p.sqrMagnitude <= 1f ) {
                        return p;
                    }
                }
            }
        }
    }
}
