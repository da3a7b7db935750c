using Jalrinor.UI;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Gun icons: the gun in hand on "war_01_gun2D_01", the one on the back on "war_01_gun2D_02".
    /// </summary>
    public class UIPlayerUpdateGun : AbsTask {
        private string currentGunIcon;
        private string otherGunIcon;

        public UIPlayerUpdateGun( string currentGunIcon, string otherGunIcon ) {
            this.currentGunIcon = currentGunIcon;
            this.otherGunIcon = otherGunIcon;
        }

        public override void Execute() {
            NGUIRes.SetIcon( "war_01_gun2D_01", currentGunIcon );
            NGUIRes.SetIcon( "war_01_gun2D_02", otherGunIcon );
        }
    }
}
