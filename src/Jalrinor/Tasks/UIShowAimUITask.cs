namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows or hides the aim crosshair "war_01_aim01".
    /// </summary>
    public class UIShowAimUITask : AbsTask {
        private bool show;

        public UIShowAimUITask( bool show ) {
            this.show = show;
        }

        public override void Execute() {
            UIShowUIWidgetTask.Show( "war_01_aim01", show );
        }
    }
}
