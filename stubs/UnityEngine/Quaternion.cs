// Stand-in for Unity's Quaternion: rotations with Unity's left-handed conventions (Euler applies Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine {
    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w ) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

        public static Quaternion Euler( float x, float y, float z ) {
            double hx = x * Math.PI / 360.0;
            double hy = y * Math.PI / 360.0;
            double hz = z * Math.PI / 360.0;
            Quaternion qx = new Quaternion( (float)Math.Sin( hx ), 0f, 0f, (float)Math.Cos( hx ) );
            Quaternion qy = new Quaternion( 0f, (float)Math.Sin( hy ), 0f, (float)Math.Cos( hy ) );
            Quaternion qz = new Quaternion( 0f, 0f, (float)Math.Sin( hz ), (float)Math.Cos( hz ) );
            return qy * qx * qz;
        }

        public static Quaternion Euler( Vector3 euler ) {
            return Euler( euler.x, euler.y, euler.z );
        }

        // Angles in degrees, each in 0..360, such that Euler( eulerAngles ) gives this rotation back.
        public Vector3 eulerAngles {
            get {
                double n = Math.Sqrt( (double)x * x + (double)y * y + (double)z * z + (double)w * w );
                if ( n < 1e-12 ) {
                    return Vector3.zero;
                }
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double m00 = 1 - 2 * ( qy * qy + qz * qz );
                double m02 = 2 * ( qx * qz + qw * qy );
                double m10 = 2 * ( qx * qy + qw * qz );
                double m11 = 1 - 2 * ( qx * qx + qz * qz );
                double m12 = 2 * ( qy * qz - qw * qx );
                double m20 = 2 * ( qx * qz - qw * qy );
                double m22 = 1 - 2 * ( qx * qx + qy * qy );
                double sx = Math.Max( -1.0, Math.Min( 1.0, -m12 ) );
                double ax = Math.Asin( sx );
                double ay, az;
                if ( Math.Abs( sx ) < 0.9999999 ) {
                    ay = Math.Atan2( m02, m22 );
                    az = Math.Atan2( m10, m11 );
                } else {
                    ay = Math.Atan2( -m20, m00 );
                    az = 0;
                }
                return new Vector3( ToDegrees360( ax ), ToDegrees360( ay ), ToDegrees360( az ) );
            }
            set {
                this = Euler( value );
            }
        }

        static float ToDegrees360( double radians ) {
            double d = radians * 180.0 / Math.PI;
            d -= Math.Floor( d / 360.0 ) * 360.0;
            if ( d >= 360.0 - 1e-4 ) {
                d = 0;
            }
            return (float)d;
        }

        public static Quaternion LookRotation( Vector3 forward ) {
            return LookRotation( forward, Vector3.up );
        }

        public static Quaternion LookRotation( Vector3 forward, Vector3 upwards ) {
            Vector3 f = forward.normalized;
            // A zero forward vector gives identity here without any message, whereas Unity also
            // logs that the look rotation viewing vector is zero.
            if ( f.sqrMagnitude < 1e-10f ) {
                return identity;
            }
            Vector3 r = Vector3.Cross( upwards, f );
            if ( r.sqrMagnitude < 1e-10f ) {
                r = Vector3.Cross( Vector3.up, f );
                if ( r.sqrMagnitude < 1e-10f ) {
                    r = Vector3.right;
                }
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross( f, r );
            return FromAxes( r, u, f );
        }

        // Rotation whose matrix has the columns r, u, f (orthonormal).
        internal static Quaternion FromAxes( Vector3 r, Vector3 u, Vector3 f ) {
            double m00 = r.x, m10 = r.y, m20 = r.z;
            double m01 = u.x, m11 = u.y, m21 = u.z;
            double m02 = f.x, m12 = f.y, m22 = f.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if ( trace > 0 ) {
                double s = Math.Sqrt( trace + 1.0 ) * 2;
                qw = 0.25 * s;
                qx = ( m21 - m12 ) / s;
                qy = ( m02 - m20 ) / s;
                qz = ( m10 - m01 ) / s;
            } else if ( m00 > m11 && m00 > m22 ) {
                double s = Math.Sqrt( 1.0 + m00 - m11 - m22 ) * 2;
                qw = ( m21 - m12 ) / s;
                qx = 0.25 * s;
                qy = ( m01 + m10 ) / s;
                qz = ( m02 + m20 ) / s;
            } else if ( m11 > m22 ) {
                double s = Math.Sqrt( 1.0 + m11 - m00 - m22 ) * 2;
                qw = ( m02 - m20 ) / s;
                qx = ( m01 + m10 ) / s;
                qy = 0.25 * s;
                qz = ( m12 + m21 ) / s;
            } else {
                double s = Math.Sqrt( 1.0 + m22 - m00 - m11 ) * 2;
                qw = ( m10 - m01 ) / s;
                qx = ( m02 + m20 ) / s;
                qy = ( m12 + m21 ) / s;
                qz = 0.25 * s;
            }
            double n = Math.Sqrt( qx * qx + qy * qy + qz * qz + qw * qw );
            return new Quaternion( (float)( qx / n ), (float)( qy / n ), (float)( qz / n ), (float)( qw / n ) );
        }

        public static Quaternion Inverse( Quaternion rotation ) {
            float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            if ( n < 1e-12f ) {
                return rotation;
            }
            return new Quaternion( -rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n );
        }

        public static float Dot( Quaternion a, Quaternion b ) {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        // Angle in degrees between two rotations.
        public static float Angle( Quaternion a, Quaternion b ) {
            float dot = Math.Min( Math.Abs( Dot( a, b ) ), 1f );
            if ( dot > 1f - 1e-6f ) {
                return 0f;
            }
            return (float)( Math.Acos( dot ) * 2.0 * 180.0 / Math.PI );
        }

        // Normalized linear interpolation along the shorter way, t clamped to 0..1.
        public static Quaternion Lerp( Quaternion a, Quaternion b, float t ) {
            t = Mathf.Clamp01( t );
            float sign = Dot( a, b ) < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(
                a.x + ( sign * b.x - a.x ) * t,
                a.y + ( sign * b.y - a.y ) * t,
                a.z + ( sign * b.z - a.z ) * t,
                a.w + ( sign * b.w - a.w ) * t );
            float n = (float)Math.Sqrt( Dot( q, q ) );
            if ( n < 1e-12f ) {
                return identity;
            }
            return new Quaternion( q.x / n, q.y / n, q.z / n, q.w / n );
        }

        public static Quaternion operator *( Quaternion a, Quaternion b ) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
        }

        public static Vector3 operator *( Quaternion rotation, Vector3 point ) {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx = rotation.x * x2;
            float yy = rotation.y * y2;
            float zz = rotation.z * z2;
            float xy = rotation.x * y2;
            float xz = rotation.x * z2;
            float yz = rotation.y * z2;
            float wx = rotation.w * x2;
            float wy = rotation.w * y2;
            float wz = rotation.w * z2;
            return new Vector3(
                ( 1f - ( yy + zz ) ) * point.x + ( xy - wz ) * point.y + ( xz + wy ) * point.z,
                ( xy + wz ) * point.x + ( 1f - ( xx + zz ) ) * point.y + ( yz - wx ) * point.z,
                ( xz - wy ) * point.x + ( yz + wx ) * point.y + ( 1f - ( xx + yy ) ) * point.z );
        }

        public override string ToString() {
            return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w );
        }
    }
}
