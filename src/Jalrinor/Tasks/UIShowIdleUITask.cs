namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows or hides the in-cover controls "war_01_idle01".
    /// </summary>
    public class UIShowIdleUITask : AbsTask {
        private bool show;

        public UIShowIdleUITask( bool show ) {
            this.show = show;
        }

        public override void Execute() {
            UIShowUIWidgetTask.Show( "war_01_idle01", show );
        }
    }
}
