namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows or hides a named UI object with its children.
    /// </summary>
    public class UIShowUIWidgetTask : AbsTask {
        private string widgetName;
        private bool show;

        public UIShowUIWidgetTask( string widgetName, bool show ) {
            this.widgetName = widgetName;
            this.show = show;
        }

        public override void Execute() {
            Show( widgetName, show );
        }

        public static void Show( string name, bool show ) {
            GameObjectPool.Instance.Find( name ).SetActiveRecursively( show );
        }
    }
}
