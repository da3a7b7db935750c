// Stand-in for Unity's SphereCollider: a sphere (center, radius) in the object's local space, scaled by the largest lossy scale axis.
using System;

namespace UnityEngine {
    public class SphereCollider : Collider {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        Vector3 WorldCenter() {
            return transform.TransformPoint( center );
        }

        float WorldRadius() {
            Vector3 s = transform.lossyScale;
            return Math.Abs( radius ) * Math.Max( Math.Abs( s.x ), Math.Max( Math.Abs( s.y ), Math.Abs( s.z ) ) );
        }

        internal override bool Raycast( Ray ray, float maxDistance, out RaycastHit hit ) {
            hit = new RaycastHit();
            Vector3 c = WorldCenter();
            float r = WorldRadius();
            Vector3 l = ray.origin - c;
            float b = Vector3.Dot( l, ray.direction );
            float cc = Vector3.Dot( l, l ) - r * r;
            if ( cc < 0f ) {
                return false;
            }
            float disc = b * b - cc;
            if ( disc < 0f ) {
                return false;
            }
            float t = -b - (float)Math.Sqrt( disc );
            if ( t < 0f || t > maxDistance ) {
                return false;
            }
            Vector3 point = ray.origin + ray.direction * t;
            return MakeHit( ray, t, ( point - c ).normalized, out hit );
        }

        internal override bool OverlapsSphere( Vector3 position, float radius ) {
            float reach = WorldRadius() + radius;
            return ( WorldCenter() - position ).sqrMagnitude <= reach * reach;
        }
    }
}
