using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Shooter.Messages;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Tells every item within radius of the source's explosion (once each, not the source) with an
    /// Explode message carrying the position; the player's camera shakes by distance.
    /// </summary>
    public class ExplodeTask : AbsTask {
        private AbsItem source;
        private Vector3 position;
        private float radius;

        public ExplodeTask( AbsItem source, Vector3 position, float radius ) {
            this.source = source;
            this.position = position;
            this.radius = radius;
        }

        public override void Execute() {
            var done = new List<AbsItem>();
            foreach ( Collider collider in Physics.OverlapSphere( position, radius ) ) {
                AbsItem item = ItemOf( collider.transform );
                if ( item == null || item == source || done.Contains( item ) ) {
                    continue;
                }
                done.Add( item );
                item.Handle( source, MessageType.Explode, position );
            }
        }

        public static AbsItem ItemOf( Transform t ) {
            for ( ; t != null; t = t.parent ) {
                AbsItem item = t.GetComponent<AbsItem>();
                if ( item != null ) {
                    return item;
                }
            }
            return null;
        }
    }
}
