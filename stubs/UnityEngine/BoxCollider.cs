// Stand-in for Unity's BoxCollider: a box (center, size) in the object's local space.
using System;

namespace UnityEngine {
    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Unity's public Collider.Raycast takes (ray, out hitInfo, maxDistance). This internal
        /// override takes the distance before the hit instead. Unity's center and size are
        /// properties, where this stub uses plain fields.
        /// </summary>
        internal override bool Raycast( Ray ray, float maxDistance, out RaycastHit hit ) {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4( ray.origin ) - center;
            Vector3 d = toLocal.MultiplyVector( ray.direction );
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for ( int i = 0; i < 3; i++ ) {
                float oi = Component( o, i );
                float di = Component( d, i );
                float half = Math.Abs( Component( size, i ) ) * 0.5f;
                if ( Math.Abs( di ) < 1e-12f ) {
                    if ( oi < -half || oi > half ) {
                        return false;
                    }
                    continue;
                }
                float t1 = ( -half - oi ) / di;
                float t2 = ( half - oi ) / di;
                float s = -1f;
                if ( t1 > t2 ) {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if ( t1 > tEnter ) {
                    tEnter = t1;
                    axis = i;
                    side = s;
                }
                if ( t2 < tExit ) {
                    tExit = t2;
                }
            }
            if ( axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance ) {
                return false;
            }
            Vector3 n = Vector3.zero;
            if ( axis == 0 ) {
                n.x = side;
            } else if ( axis == 1 ) {
                n.y = side;
            } else {
                n.z = side;
            }
            // Normals go through the inverse transpose of the local-to-world matrix.
            Vector3 worldNormal = new Vector3(
                toLocal.m00 * n.x + toLocal.m10 * n.y + toLocal.m20 * n.z,
                toLocal.m01 * n.x + toLocal.m11 * n.y + toLocal.m21 * n.z,
                toLocal.m02 * n.x + toLocal.m12 * n.y + toLocal.m22 * n.z );
            return MakeHit( ray, tEnter, worldNormal.normalized, out hit );
        }

        internal override bool OverlapsSphere( Vector3 position, float radius ) {
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3 c = toWorld.MultiplyPoint3x4( center );
            Vector3 delta = position - c;
            Vector3 closest = c;
            for ( int i = 0; i < 3; i++ ) {
                Vector3 unit = Vector3.zero;
                if ( i == 0 ) {
                    unit.x = 1f;
                } else if ( i == 1 ) {
                    unit.y = 1f;
                } else {
                    unit.z = 1f;
                }
                Vector3 worldAxis = toWorld.MultiplyVector( unit );
                float length = worldAxis.magnitude;
                if ( length < 1e-12f ) {
                    continue;
                }
                Vector3 dir = worldAxis / length;
                float half = Math.Abs( Component( size, i ) ) * 0.5f * length;
                closest += dir * Mathf.Clamp( Vector3.Dot( delta, dir ), -half, half );
            }
            return ( closest - position ).sqrMagnitude <= radius * radius;
        }

        static float Component( Vector3 v, int i ) {
            return i == 0 ? v.x : ( i == 1 ? v.y : v.z );
        }
    }
}
