using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Fire button: a press raises the gun (Aim), or fires (Attack) when already aiming; the gun
    /// keeps firing while held, and a machine gun goes on from Aim to Attack by itself. Release
    /// stops firing.
    /// </summary>
    public class PlayerAttackTask : AbsTask {
        private bool pressed;

        public PlayerAttackTask( bool pressed ) {
            this.pressed = pressed;
        }

        public override void Execute() {
            var player = Player();
            if ( player == null ) {
                return;
            }
            player.Attacking = pressed;
            if ( pressed ) {
                var state = player.CurrentEnum;
                player.ChangeState( state == CombatantStateType.Aim || state == CombatantStateType.Attack ? CombatantStateType.Attack : CombatantStateType.Aim );
            }
        }

        /// <summary>
        /// The live player controller; null once it is dead (disabled) or gone.
        /// </summary>
        public static InputSoldierController Player() {
            var player = SingletonScript<GameManager>.Instance.inputController;
            return player != null && player.enabled ? player : null;
        }
    }
}
