namespace Jalrinor.Tasks {
    /// <summary>
    /// Raises the shield: the player ducks fully behind the cover, where it is not shown (IsShow false) to enemy fire.
    /// </summary>
    public class PlayerShieldTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null ) {
                player.Attacking = false;
                player.ChangeState( CombatantStateType.Crouch );
            }
        }
    }
}
