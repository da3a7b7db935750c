/*
 * Builds the behavior tree for an input-driven combatant. Awake adds one action node per
 * CombatantStateType, each pairing a SoldierEvaluater for that state with a ticker. The custom
 * tickers choose the follow-up state from live input, such as the attack flag, the previous state
 * or a pressed UI control.
 */
using UnityEngine;

public class InputBehaviorTree : AbsCombatantBehaviorTree {
    public InputBehaviorTree() : base() { }
    
    public override void Awake() {
        // Nodes are added in the order Enum.GetValues returns, which is ascending by underlying
        // value, and rootNode is filled before base.Awake is called.
        rootNode = new Jalrinor.Ai.BehaviorTree.Nodes.SelectorNode<ItemInput<CombatantStateType>>();
        foreach (var theEnum in System.Enum.GetValues(typeof(CombatantStateType))) {
            switch ((CombatantStateType)theEnum) {
                // None gets no node.
                case CombatantStateType.None: break;
                case CombatantStateType.Crouch: {
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum)
                            , new ItemStateTicker<CombatantStateType>((CombatantStateType)theEnum));
                        rootNode.AddChild(node);
                        break;
                    }
                case CombatantStateType.Attack: {
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum) 
                            , new ItemStateTicker<CombatantStateType>((CombatantStateType)theEnum, CombatantStateType.Aim));
                        rootNode.AddChild(node);
                        break;
                    }
                case CombatantStateType.Reload: {
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum)
                            , new ReloadTicker());
                        rootNode.AddChild(node);
                        break;
                    }
                case CombatantStateType.Change: {                        
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum)
                            , new ChangeTicker());
                        rootNode.AddChild(node);
                        break;
                    }
                case CombatantStateType.Aim: {                        
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum)
                            , new AimTicker());
                        rootNode.AddChild(node);
                        break;
                    }
                // Every state without its own case, including Init and Die, gets a plain ticker
                // with Crouch as its second argument.
                default: {
                        var node = new Jalrinor.Ai.BehaviorTree.Nodes.ActionNode<ItemInput<CombatantStateType>>(new SoldierBehaviorTree.SoldierEvaluater((CombatantStateType)theEnum)
                            , new ItemStateTicker<CombatantStateType>((CombatantStateType)theEnum, CombatantStateType.Crouch));
                        rootNode.AddChild(node);
                        break;
                    }
            }
        }

        base.Awake();
    }

    public class ReloadTicker : ItemStateTicker<CombatantStateType> {
        public ReloadTicker() : base(CombatantStateType.Reload) { }

        /// <summary>
        /// After a reload the combatant returns to Aim if the input controller is still attacking,
        /// and otherwise to Crouch.
        /// </summary>
        public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input) {
            var nextEnum = this.nextEnum;
            if ((input.itemController as IInputController).Attacking) {
                nextEnum = CombatantStateType.Aim;
            } else {
                nextEnum = CombatantStateType.Crouch;
            }
            return nextEnum;
        }
    }

    public class ChangeTicker : ItemStateTicker<CombatantStateType> {
        public ChangeTicker() : base(CombatantStateType.Change) { }

        /// <summary>
        /// A change that started from Aim or Attack resumes Aim; a change from any other state ends
        /// in Crouch.
        /// </summary>
        public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input) {
            var nextEnum = this.nextEnum;
            if (input.LastEnum == CombatantStateType.Aim 
                || input.LastEnum == CombatantStateType.Attack) {
                nextEnum = CombatantStateType.Aim;
            } else {
                nextEnum = CombatantStateType.Crouch;
            }
            return nextEnum;
        }
    }

    public class AimTicker : ItemStateTicker<CombatantStateType> {
        public AimTicker() : base(CombatantStateType.Aim) { }

        public override CombatantStateType NextEnum(ItemInput<CombatantStateType> input) {
            var nextEnum = this.nextEnum;
            // Reads the current weapon's type; the cast assumes the controller is an
            // AbsCombatantController.
            bool heavy = (input.itemController as AbsCombatantController).CurrentWeapon().GetWeaponInfo().type == WeaponType.MACHINE_GUN;
            // Attack is chosen only when all three hold: a machine gun, an InputSoldierController,
            // and the pooled UIStateInfo named war_01_fire_01 reporting isPressed; with any other
            // weapon type the result stays Aim.
            if (heavy
                && (input.itemController is InputSoldierController) 
                && GameObjectPool.Instance.FindComponent<UIStateInfo>("war_01_fire_01").isPressed) 
            {
                nextEnum = CombatantStateType.Attack;
            } else {
                nextEnum = CombatantStateType.Aim;
            }
            
            return nextEnum;
        }
    }
}
