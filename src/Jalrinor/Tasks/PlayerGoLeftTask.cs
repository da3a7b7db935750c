namespace Jalrinor.Tasks {
    /// <summary>
    /// Moves to the previous cover, if the current one has one.
    /// </summary>
    public class PlayerGoLeftTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            if ( player != null && player.CurrentBlindage != null && player.CurrentBlindage.LastBlindage != null ) {
                player.ChangeState( CombatantStateType.Goto, player.CurrentBlindage.LastBlindage );
            }
        }
    }
}
