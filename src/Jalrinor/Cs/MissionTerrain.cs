using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Looks up the scene's mission points by id (object name), by nearness or at random; only
    /// active, enabled points are picked by nearness or at random.
    /// </summary>
    public class MissionTerrain : SingletonScript<MissionTerrain> {
        public MissionPoint RandomMissionPoint() {
            List<MissionPoint> points = LivePoints();
            return points.Count > 0 ? points[(int)Random.Range( 0f, points.Count - 0.01f )] : null;
        }

        // The nearest point other than from itself.
        public MissionPoint FindNearest( GameObject from ) {
            MissionPoint nearest = null;
            float best = float.MaxValue;
            foreach ( MissionPoint point in LivePoints() ) {
                float distance = Vector3.Distance( point.transform.position, from.transform.position );
                if ( point.gameObject != from && distance > 0.01f && distance < best ) {
                    best = distance;
                    nearest = point;
                }
            }
            return nearest;
        }

        public MissionPoint FindMissionPoint( string id ) {
            foreach ( MissionPoint point in Resources.FindObjectsOfTypeAll<MissionPoint>() ) {
                if ( point.name == id ) {
                    return point;
                }
            }
            return null;
        }

        private static List<MissionPoint> LivePoints() {
            List<MissionPoint> points = new List<MissionPoint>();
            foreach ( MissionPoint point in Resources.FindObjectsOfTypeAll<MissionPoint>() ) {
                if ( point.enabled && point.gameObject.activeInHierarchy ) {
                    points.Add( point );
                }
            }
            return points;
        }
    }
}
