using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Shooter.Messages;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Hits every item in the sphere once: a Hitted message (no source item) with the overlap hit
    /// of its first collider whose name is not in exceptBodies (names run together are matched as
    /// substrings), and with damage also a Damaged message.
    /// </summary>
    public class HitsInSphereTask : AbsTask {
        private Vector3 center;
        private float radius;
        private bool damage;
        private string exceptBodies;

        public HitsInSphereTask( Vector3 center, float radius, bool damage, string exceptBodies ) {
            this.center = center;
            this.radius = radius;
            this.damage = damage;
            this.exceptBodies = exceptBodies;
        }

        public override void Execute() {
            var done = new List<AbsItem>();
            foreach ( AbsShooterHit hit in ShooterHitHelper.OverlapSphere( center, radius ) ) {
                if ( !string.IsNullOrEmpty( exceptBodies ) && exceptBodies.Contains( hit.gameObject.name ) ) {
                    continue;
                }
                AbsItem item = ExplodeTask.ItemOf( hit.gameObject.transform );
                if ( item == null || done.Contains( item ) ) {
                    continue;
                }
                done.Add( item );
                item.Handle( null, MessageType.Hitted, null, hit );
                if ( damage ) {
                    item.Handle( null, MessageType.Damaged, null, hit );
                }
            }
        }
    }
}
