/*
 * Carrier that keeps walking between random mission points on the nav mesh.
 */
using UnityEngine;

using Jalrinor.Cs;

/// <summary>
/// 运输兵行为实体
/// </summary>
public class CarrierCombatantController : AbsCarrierController
{
    public override void Update()
    {
        // Picks a new point when it is within 2.4 units of the target, when the path is infinite,
        // incomplete or zero, or when selfTransform is null.
        if (this.selfTransform == null || !(this.navMeshAgent.remainingDistance > 2.4f) || (this.navMeshAgent.remainingDistance == float.PositiveInfinity || this.navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete || this.navMeshAgent.remainingDistance == 0f))
        {
            navMeshAgent.SetDestination(SingletonScript<MissionTerrain>.Instance.RandomMissionPoint().transform.position);
        }
    }
}
