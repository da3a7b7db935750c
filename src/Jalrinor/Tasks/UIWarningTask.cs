/*
 * Shows the named widget at once, then schedules a delayed call through the Handler singleton that
 * hides the same widget once the given seconds have passed.
 */
using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows a warning widget for some seconds.
    /// </summary>
    public class UIWarningTask : AbsTask {
        private string widgetName;
        private float seconds;

        public UIWarningTask( string widgetName, float seconds ) {
            this.widgetName = widgetName;
            this.seconds = seconds;
        }

        public override void Execute() {
            UIShowUIWidgetTask.Show( widgetName, true );
            SingletonScript<Handler>.Instance.HandleDelay( ( message ) => UIShowUIWidgetTask.Show( widgetName, false ), seconds );
        }
    }
}
