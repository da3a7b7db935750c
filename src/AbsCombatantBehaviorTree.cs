using System;
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Shooter.Messages;

/// <summary>
/// Combatant tree; when a subclass has not built rootNode, Awake builds one node per state in
/// declaration order, each returning to its follow-up state when done.
/// </summary>
public abstract class AbsCombatantBehaviorTree : AbsItemBehaviorTree<CombatantStateType> {
    public AbsCombatantBehaviorTree() : base() {
    }

    public override void Awake() {
        if ( rootNode == null ) {
            rootNode = new SelectorNode<ItemInput<CombatantStateType>>();
            foreach ( CombatantStateType state in Enum.GetValues( typeof( CombatantStateType ) ) ) {
                if ( state != CombatantStateType.None ) {
                    rootNode.AddChild( new ActionNode<ItemInput<CombatantStateType>>( new SoldierBehaviorTree.SoldierEvaluater( state ), new ItemStateTicker<CombatantStateType>( state, FollowUp( state ) ) ) );
                }
            }
        }
        base.Awake();
    }

    internal virtual CombatantStateType FollowUp( CombatantStateType state ) {
        switch ( state ) {
            case CombatantStateType.Aim:
                return CombatantStateType.Attack;
            case CombatantStateType.Crouch:
            case CombatantStateType.Die:
            case CombatantStateType.Disappear:
            case CombatantStateType.DisappearFailed:
                return CombatantStateType.None;
            default:
                return CombatantStateType.Crouch;
        }
    }
}
