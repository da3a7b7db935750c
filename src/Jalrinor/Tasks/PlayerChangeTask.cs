namespace Jalrinor.Tasks {
    /// <summary>
    /// Switches to the other gun.
    /// </summary>
    public class PlayerChangeTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null ) {
                player.ChangeState( CombatantStateType.Change );
            }
        }
    }
}
