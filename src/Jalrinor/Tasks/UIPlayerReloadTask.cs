/*
 * Drives the reload bar. Each execution cancels any fill still running, then shows or hides the
 * bar. When the bar is shown, it starts a per-frame subscription that sets the bar's value from
 * the elapsed time. Only one fill runs at a time, because the subscription lives in a static
 * field.
 */
using System;
using UnityEngine;
using UniRx;

namespace Jalrinor.Tasks {
    /// <summary>
    /// The timed bar "war_01_reload_bar01": shown, it fills from 0 to 1 over the seconds given;
    /// hidden, it stops.
    /// </summary>
    public class UIPlayerReloadTask : AbsTask {
        /// <summary>
        /// Shared by every instance so that a new reload or a hide stops the previous fill; it is
        /// null when no fill is running.
        /// </summary>
        private static IDisposable running;
        private bool show;
        private float seconds;

        public UIPlayerReloadTask( bool show, float seconds ) {
            this.show = show;
            this.seconds = seconds;
        }

        public override void Execute() {
            if ( running != null ) {
                running.Dispose();
                running = null;
            }
            UIShowUIWidgetTask.Show( "war_01_reload_bar01", show );
            if ( !show ) {
                return;
            }
            var bar = GameObjectPool.Instance.FindComponent<UIProgressBar>( "war_01_reload_bar01" );
            float start = Time.time;
            float length = seconds;
            bar.value = 0;
            running = Observable.EveryUpdate().Subscribe( l => {
                // For example, a length of 2 with 1 second elapsed gives 0.5. A length of zero or
                // less shows the bar full at once instead of dividing.
                bar.value = length > 0 ? Mathf.Clamp01( ( Time.time - start ) / length ) : 1;
            } );
        }
    }
}
