/*
 * Each execution passes the player-hit overlay name to UICrossHairHittedTask.Play, so every run
 * flashes the overlay once.
 */
namespace Jalrinor.Tasks {
    /// <summary>
    /// Flashes the player-hit overlay "war_01_attacked01".
    /// </summary>
    public class UIPlayerAttackedTask : AbsTask {
        private AbsItem attacker;

        public UIPlayerAttackedTask( AbsItem attacker ) {
            this.attacker = attacker;
        }

        public override void Execute() {
            UICrossHairHittedTask.Play( "war_01_attacked01" );
        }
    }
}
