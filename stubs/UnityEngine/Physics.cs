// Stand-in for Unity's Physics: ray and sphere queries against the enabled box and sphere colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics {
        const int IgnoreRaycastLayer = 2;
        const int DefaultRaycastLayers = ~( 1 << IgnoreRaycastLayer );
        const int AllLayers = -1;

        static List<Collider> Candidates( int layerMask, bool raycast ) {
            List<Collider> result = new List<Collider>();
            foreach ( Collider collider in Engine.Active<Collider>() ) {
                if ( !collider.enabled ) {
                    continue;
                }
                int layer = collider.gameObject.layer;
                if ( ( layerMask & ( 1 << layer ) ) == 0 ) {
                    continue;
                }
                if ( raycast && layer == IgnoreRaycastLayer ) {
                    continue;
                }
                result.Add( collider );
            }
            return result;
        }

        public static bool Raycast( Ray ray, out RaycastHit hitInfo ) {
            return Raycast( ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers );
        }

        public static bool Raycast( Ray ray, out RaycastHit hitInfo, float distance ) {
            return Raycast( ray, out hitInfo, distance, DefaultRaycastLayers );
        }

        // The nearest hit within distance.
        public static bool Raycast( Ray ray, out RaycastHit hitInfo, float distance, int layerMask ) {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach ( Collider collider in Candidates( layerMask, true ) ) {
                RaycastHit hit;
                if ( collider.Raycast( ray, distance, out hit ) && ( !found || hit.distance < hitInfo.distance ) ) {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // Every hit within distance (here nearest first).
        public static RaycastHit[] RaycastAll( Ray ray, float distance, int layerMask ) {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach ( Collider collider in Candidates( layerMask, true ) ) {
                RaycastHit hit;
                if ( collider.Raycast( ray, distance, out hit ) ) {
                    hits.Add( hit );
                }
            }
            hits.Sort( ( a, b ) => a.distance.CompareTo( b.distance ) );
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere( Vector3 position, float radius ) {
            return OverlapSphere( position, radius, AllLayers );
        }

        public static Collider[] OverlapSphere( Vector3 position, float radius, int layerMask ) {
            List<Collider> result = new List<Collider>();
            foreach ( Collider collider in Candidates( layerMask, false ) ) {
                if ( collider.OverlapsSphere( position, radius ) ) {
                    result.Add( collider );
                }
            }
            return result.ToArray();
        }
    }
}
