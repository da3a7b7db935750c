namespace Jalrinor.Cs {
    /// <summary>
    /// The AI soldiers' tree: as the combatant default, but a finished reload goes back to aiming.
    /// </summary>
    public class AISoldierBehaviorTree : AbsCombatantBehaviorTree {
        public AISoldierBehaviorTree() : base() {
        }

        internal override CombatantStateType FollowUp( CombatantStateType state ) {
            return state == CombatantStateType.Reload ? CombatantStateType.Aim : base.FollowUp( state );
        }
    }
}
