namespace Jalrinor.Tasks {
    /// <summary>
    /// Ducks behind the cover and stops firing.
    /// </summary>
    public class PlayerCrouchTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null ) {
                player.Attacking = false;
                player.ChangeState( CombatantStateType.Crouch );
            }
        }
    }
}
