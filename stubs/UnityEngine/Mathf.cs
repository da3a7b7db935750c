// Stand-in for Unity's Mathf: float math helpers.
using System;

namespace UnityEngine {
    public struct Mathf {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Epsilon = float.Epsilon;
        public const float Deg2Rad = PI * 2f / 360f;

        public static float Abs( float f ) {
            return Math.Abs( f );
        }

        public static int Abs( int value ) {
            return Math.Abs( value );
        }

        public static float Min( float a, float b ) {
            return a < b ? a : b;
        }

        public static int Min( int a, int b ) {
            return a < b ? a : b;
        }

        public static float Max( float a, float b ) {
            return a > b ? a : b;
        }

        public static int Max( int a, int b ) {
            return a > b ? a : b;
        }

        public static float Clamp( float value, float min, float max ) {
            if ( value < min ) {
                return min;
            }
            if ( value > max ) {
                return max;
            }
            return value;
        }

        public static int Clamp( int value, int min, int max ) {
            if ( value < min ) {
                return min;
            }
            if ( value > max ) {
                return max;
            }
            return value;
        }

        public static float Clamp01( float value ) {
            return Clamp( value, 0f, 1f );
        }

        public static float Lerp( float a, float b, float t ) {
            return a + ( b - a ) * Clamp01( t );
        }

        public static float Sqrt( float f ) {
            return (float)Math.Sqrt( f );
        }

        public static float Sin( float f ) {
            return (float)Math.Sin( f );
        }

        public static float Cos( float f ) {
            return (float)Math.Cos( f );
        }

        public static float Atan2( float y, float x ) {
            return (float)Math.Atan2( y, x );
        }

        public static float Acos( float f ) {
            return (float)Math.Acos( f );
        }

        public static float Repeat( float t, float length ) {
            return Clamp( t - (float)Math.Floor( t / length ) * length, 0f, length );
        }

        public static int FloorToInt( float f ) {
            return (int)Math.Floor( f );
        }
    }
}
