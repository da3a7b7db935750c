/*
 * Wraps the base controller's death. A Die tick fires onItemEvent before the base tick starts. The
 * death coroutine runs the base one to its end, turns off every MeshRenderer under the UAV, waits
 * 1 s and then releases it to its pool if it has one.
 */
using System.Collections;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A pooled UAV: on death it is reported to its commander, its renderers hide and it goes back
    /// to its pool.
    /// </summary>
    public class AIUavController : AbsCombatantController {
        public override IEnumerator OnTick( CombatantStateType stateType, ItemInput<CombatantStateType> input ) {
            if ( stateType == CombatantStateType.Die && onItemEvent != null ) {
                onItemEvent( this, stateType );
            }
            IEnumerator coroutine = base.OnTick( stateType, input );
            while ( coroutine.MoveNext() ) {
                yield return coroutine.Current;
            }
        }

        public override IEnumerator DieC( params object[] messageParams ) {
            IEnumerator coroutine = base.DieC( messageParams );
            while ( coroutine.MoveNext() ) {
                yield return coroutine.Current;
            }
            foreach ( MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>() ) {
                renderer.enabled = false;
            }
            yield return new WaitForSeconds( 1f );
            // With no recycleItem, the UAV stays in the scene hidden instead of being released.
            if ( recycleItem != null ) {
                recycleItem.Release();
            }
        }
    }
}
