/*
 * On a reload press, puts the live player controller into its Reload state, passing the weapon it
 * currently holds.
 */
namespace Jalrinor.Tasks {
    /// <summary>
    /// Reloads the gun in hand.
    /// </summary>
    public class PlayerReloadTask : AbsTask {
        public override void Execute() {
            var player = PlayerAttackTask.Player();
            // Player() gives null for a disabled or missing controller, so the press is then
            // ignored.
            if ( player != null ) {
                player.ChangeState( CombatantStateType.Reload, player.CurrentWeapon() );
            }
        }
    }
}
