namespace Jalrinor.Tasks {
    /// <summary>
    /// Moves to the next cover, if the current one has one.
    /// </summary>
    public class PlayerGoRightTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null && player.CurrentBlindage != null && player.CurrentBlindage.NextBlindage != null ) {
                player.ChangeState( CombatantStateType.Goto, player.CurrentBlindage.NextBlindage );
            }
        }
    }
}
