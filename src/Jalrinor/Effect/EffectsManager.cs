/*
 * Every Effect overload ends in the five-argument form. That form records the request,
 * instantiates the prefab when Resources finds one, appends the record and counts it. Update runs
 * each frame and destroys and drops records whose endTime has passed. BulletTrajectory derives the
 * lifetime from distance and a per-type speed, then patches the newest record, so it depends on
 * Effect appending last. Last searches from the end and so returns the most recent record of a
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

namespace Jalrinor.Effect {
    /// <summary>
    /// Spawns named particle effects: the prefab "Effects/" + type name is instantiated when one is
    /// registered, and every effect is kept in effects until its time is up.
    /// </summary>
    public class EffectsManager : SingletonScript<EffectsManager> {
        public enum EffectType {
            Fire,
            BulletTrajectory_White,
            FX_Bloodshot_01,
            WFXM_BImpactSoftBodyHole,
            WFXM_ExplosiveSmokeGroundSmall
        }

        public class EffectRecord {
            public EffectType type;
            public Vector3 position;
            public Quaternion rotation;
            public Transform parent;
            public Vector3 from;
            /// <summary>
            /// This is the absolute Time.time at which Update removes the record.
            /// </summary>
            public float endTime;
            public GameObject go;
        }

        /// <summary>
        /// This is the lifetime used by the normal-based overload that takes no seconds.
        /// </summary>
        public const float NORMAL_EFFECT_SECONDS = 1f;

        public List<EffectRecord> effects = new List<EffectRecord>();
        /// <summary>
        /// Every Effect call is counted, including those with no prefab, and the count never drops
        /// when records expire.
        /// </summary>
        public int playedCount;

        public GameObject Effect( Vector3 position, Quaternion rotation, EffectType type, float seconds ) {
            return Effect( position, rotation, null, type, seconds );
        }

        public GameObject Effect( Vector3 position, Quaternion rotation, Transform parent, EffectType type, float seconds ) {
            var record = new EffectRecord();
            record.type = type;
            record.position = position;
            record.from = position;
            record.rotation = rotation;
            record.parent = parent;
            // A lifetime of zero or less means the next Update removes the record.
            record.endTime = Time.time + seconds;
            var prefab = Resources.Load( "Effects/" + type ) as GameObject;
            // When no prefab is found the record is still kept with go null, and null is returned.
            if ( prefab != null ) {
                record.go = (GameObject)Object.Instantiate( prefab, position, rotation );
                // A null parent leaves the instance at the scene root.
                record.go.transform.parent = parent;
            }
            effects.Add( record );
            playedCount++;
            return record.go;
        }

        public GameObject Effect( Vector3 position, Vector3 normal, Transform parent, EffectType type ) {
            return Effect( position, FacingOf( normal ), parent, type, NORMAL_EFFECT_SECONDS );
        }

        public GameObject Effect( Vector3 position, Vector3 normal, EffectType type, float seconds ) {
            return Effect( position, FacingOf( normal ), null, type, seconds );
        }

        public GameObject BulletTrajectory( AbsItem source, Vector3 impactPosition, Transform from, EffectType type ) {
            Vector3 start = from.position;
            // For example, a distance of 150 gives 0.5 s for BulletTrajectory_White (speed 300)
            // and 1.5 s for any other type (speed 100).
            float seconds = Vector3.Distance( start, impactPosition ) / EffectSpeed( type );
            GameObject go = Effect( start, Quaternion.LookRotation( impactPosition - start ), type, seconds );
            // The last element is the record that Effect has just appended.
            var record = effects[effects.Count - 1];
            record.from = start;
            // Unlike other records, from keeps the start while position is overwritten with the
            // impact point.
            record.position = impactPosition;
            return go;
        }

        public float EffectSpeed( EffectType type ) {
            switch ( type ) {
                case EffectType.BulletTrajectory_White:
                    return 300f;
                default:
                    return 100f;
            }
        }

        public EffectRecord Last( EffectType type ) {
            for ( int i = effects.Count - 1; i >= 0; i-- ) {
                if ( effects[i].type == type ) {
                    return effects[i];
                }
            }
            return null;
        }

        void Update() {
            // The loop walks backwards so that RemoveAt does not skip the entry that follows.
            for ( int i = effects.Count - 1; i >= 0; i-- ) {
                if ( effects[i].endTime <= Time.time ) {
                    if ( effects[i].go != null ) {
                        Object.Destroy( effects[i].go );
                    }
                    effects.RemoveAt( i );
                }
            }
        }

        private static Quaternion FacingOf( Vector3 normal ) {
            // A zero normal has no direction to look along, so the effect is left unrotated.
            return normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation( normal );
        }
    }
}
