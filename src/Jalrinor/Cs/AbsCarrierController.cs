using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A combatant moved by its NavMeshAgent (the carrier); it keeps its body upright, facing the
    /// way it drives.
    /// </summary>
    public abstract class AbsCarrierController : AbsCombatantController {
        public override void Update() {
            base.Update();
            if ( navMeshAgent != null && navMeshAgent.enabled && navMeshAgent.hasPath ) {
                Vector3 to = navMeshAgent.destination;
                to.y = selfTransform.position.y;
                if ( Vector3.Distance( to, selfTransform.position ) > 0.01f ) {
                    selfTransform.LookAt( to );
                }
            }
        }
    }
}
