/*
 * Supplies evaluators for combatant behavior trees. SoldierEvaluater decides whether a state's
 * node may run, using a fixed priority table together with the running and requested states. The
 * other evaluators check an aimed-at timer, or randomly pick a cover to move to and pass it on
 * through input.messages.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalrinor.Ai.BehaviorTree.Evaluaters;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;

public class SoldierBehaviorTree : AbsCombatantBehaviorTree {
    public SoldierBehaviorTree() : base() { }

    
    public override void Awake() {
        base.Awake();
    }

    public class SoldierEvaluater : NextItemStateEvaluater<CombatantStateType> {
        /// <summary>
        /// Higher numbers win. Die at 999 tops everything, Change 92 and Reload 91 outrank Attack
        /// 82 and Aim 81, and equal values such as Patrol and Idle1 never outrank each other.
        /// </summary>
        static private readonly Dictionary<CombatantStateType, int> sPriorityDict = new Dictionary<CombatantStateType, int>() {
            { CombatantStateType.None, 0},
            { CombatantStateType.Init, 1},
            { CombatantStateType.Idle, 11},
            { CombatantStateType.Stand, 13},
            { CombatantStateType.Crouch, 12},
            { CombatantStateType.Change, 92},
            { CombatantStateType.Reload, 91},
            { CombatantStateType.Aim, 81},
            { CombatantStateType.Attack, 82},
            { CombatantStateType.Goto, 101},
            { CombatantStateType.Patrol, 10},
            { CombatantStateType.Idle1, 10},
            { CombatantStateType.TNT, 102},
            { CombatantStateType.UseSkill, 100},

            { CombatantStateType.Die, 999},
            { CombatantStateType.Disappear, 998},
            { CombatantStateType.DisappearFailed, 998},
        };

        public SoldierEvaluater(CombatantStateType theEnum) : base(theEnum) { }

        public override bool Evaluate(ItemInput<CombatantStateType> input) {
            // A requested Die is accepted only by the Die node, whatever is running.
            if (this.theEnum == CombatantStateType.Die && input.NextEnum == CombatantStateType.Die) {
                return true;
            } else if (input.NextEnum == CombatantStateType.Die) {
                return false;
            } else if (this.theEnum == CombatantStateType.Reload && input.RunningEnum == CombatantStateType.Attack && input.NextEnum == CombatantStateType.Reload) {
                return true;
            } else if (this.theEnum == CombatantStateType.Goto
                && input.NextEnum == CombatantStateType.Goto 
                && input.RunningEnum == CombatantStateType.Reload) {
                return true;
            } else if (this.theEnum == CombatantStateType.Reload            // 不能跳转中，重装状态，被跳转打断，判定为跳转
                && input.NextEnum == CombatantStateType.Goto 
                && input.RunningEnum == CombatantStateType.Reload) {
                return false;
            } else if (this.theEnum == input.NextEnum && IsHighPriority(this.theEnum, input.RunningEnum)) {
                return true;
            } else if (IsHighPriority(input.NextEnum, this.theEnum)) {
                return false;
            }
            // && binds before ||, so this is true when nothing runs and this state is requested,
            // or when this state is already running.
            return input.RunningEnum.Equals(CombatantStateType.None) && input.NextEnum.Equals(this.theEnum) || input.RunningEnum.Equals(this.theEnum);
        }

        public static bool IsHighPriority(CombatantStateType left, CombatantStateType right) {
            int leftValue = -1;
            int rightValue = -1;
            // A state missing from the table gets 0 here, because TryGetValue sets the out value
            // to default when the key is absent.
            sPriorityDict.TryGetValue(left, out leftValue);
            sPriorityDict.TryGetValue(right, out rightValue);
            return leftValue > rightValue;
        }
    }

    public class CrouchEvaluater : AbsEvaluater<ItemInput<CombatantStateType>> {
        public CrouchEvaluater() : base() { }

        public override bool Evaluate(ItemInput<CombatantStateType> input) {
            var timers = (input.itemController as AbsCombatantController).messageTickers;
            // True while the Aimed message ticker is running; a missing ticker collection gives
            // false.
            return timers == null ? false : timers.IsRunning(MessageType.Aimed);
        }
    }

    public class TeammateMoveEvaluater : AbsEvaluater<ItemInput<CombatantStateType>> {
        public TeammateMoveEvaluater() : base() { }

        public override bool Evaluate(ItemInput<CombatantStateType> input) {
            // About half of the calls move, storing one random available teammate cover as the
            // single message.
            var result = UnityEngine.Random.value > 0.5f;
            if (result) {
                input.messages = new object[] { AbsSingletonBlindageGroup<TeammateBlindageGroup>.Instance.RandomAvailableBlindage() };
            }
            return result;
        }
    }

    public class MoveEvaluater : AbsEvaluater<ItemInput<CombatantStateType>> {
        public MoveEvaluater() : base() { }

        public override bool Evaluate(ItemInput<CombatantStateType> input) {
            // Never moves twice in a row, because a last state of Goto blocks the move.
            var result = UnityEngine.Random.value > 0.5f && input.LastEnum != CombatantStateType.Goto;
            if (result) {
                input.messages = new object[] { SingletonScript<BlindageManager>.Instance.RandomAvailbleBlindage(input.itemController.gameObject) };
            }
            return result;
        }
    }

}

public class TeammateBehaviorTree : AISoldierBehaviorTree {
    public TeammateBehaviorTree() : base() { }

    public override void Awake() {
        base.Awake();
    }
}
