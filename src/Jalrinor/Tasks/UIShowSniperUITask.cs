namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows or hides the sniper scope "war_01_sniper01".
    /// </summary>
    public class UIShowSniperUITask : AbsTask {
        private bool show;

        public UIShowSniperUITask( bool show ) {
            this.show = show;
        }

        public override void Execute() {
            UIShowUIWidgetTask.Show( "war_01_sniper01", show );
        }
    }
}
