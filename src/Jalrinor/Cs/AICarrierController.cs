/*
 * Wraps the base controller's lifecycle for a carrier. A restart drops any cover and turns the
 * NavMeshAgent back on. A Die tick fires onItemEvent before the base tick runs. Death runs the
 * base death coroutine to its end, hides the info tag, then releases to the pool.
 */
using System.Collections;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A spawned carrier: wanders between mission points (no cover); its death is reported to its
    /// commander and it goes back to its pool 3 s later.
    /// </summary>
    public class AICarrierController : CarrierCombatantController, IAIInfo {
        public AbsUITag infoTag;

        public Jalrinor.Excel.AIInfo Info { get; set; }

        public override void Restart() {
            blindage = null;
            base.Restart();
            if ( navMeshAgent != null ) {
                navMeshAgent.enabled = true;
            }
        }

        public override IEnumerator OnTick( CombatantStateType stateType, ItemInput<CombatantStateType> input ) {
            // The listener hears of the death before any step of the base tick, since that tick is
            // only started afterwards.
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
            if ( infoTag != null ) {
                infoTag.Enabled = false;
            }
            // The object stays out of its pool for 3 s after the base death ends.
            yield return new WaitForSeconds( 3f );
            recycleItem.Release();
        }
    }
}
