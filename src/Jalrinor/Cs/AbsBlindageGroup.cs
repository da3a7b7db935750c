/*
 * Holds a set of covers and hands out a random one that is currently available.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A group of covers: the covers under this object, or those listed in blindages.
    /// </summary>
    public class AbsBlindageGroup : MonoBehaviour {
        public AbsBlindage defaultBlindage;
        public List<AbsBlindage> blindages = new List<AbsBlindage>();

        public virtual void Awake() {
            // Children are gathered only when the list was left empty, so a filled inspector list
            // is used as is.
            if ( blindages.Count == 0 ) {
                blindages.AddRange( GetComponentsInChildren<AbsBlindage>() );
            }
        }

        public AbsBlindage RandomAvailableBlindage() {
            var free = new List<AbsBlindage>();
            for ( int i = 0; i < blindages.Count; i++ ) {
                if ( blindages[i] != null && blindages[i].IsAvailable ) {
                    free.Add( blindages[i] );
                }
            }
            // Integer Random.Range excludes its upper bound, so the index is 0..Count-1; with no
            // free cover the result is null.
            return free.Count == 0 ? null : free[Random.Range( 0, free.Count )];
        }
    }
}
