/*
 * Base for dialog states run as coroutines. Usurp activates the panel, scaling it in by default.
 * Suppress reactivates it without a tween. Usurped and Suppressed both go through Hide. The
 * feature view is opened and closed only on transitions to or from a state that is not itself a
 * dialog, so dialogs stacked on dialogs leave it alone.
 */
using System.Collections;
using UnityEngine;

namespace Jalrinor.UI {
    /// <summary>
    /// A dialog opened over the screen beneath it. It shows with its ShowType and, when it opens
    /// over a screen that is not a dialog, with the feature view; it hides when covered or closed.
    /// </summary>
    public abstract class AbsShooterDialogCoroutineUIState : AbsShooterCoroutineUIState {
        public abstract bool IsShowFeatureView();

        public virtual ShowType GetShowType() {
            return ShowType.Scale;
        }

        public override IEnumerator Usurp( AbsUIState state, params object[] messages ) {
            GameObject panel = GameObjectPool.Instance.Find( GoName() );
            if ( GetShowType() == ShowType.Scale ) {
                // Sets the anchor offset to (0.5, 0.5) before activating; the tween then grows the
                // panel from 0.3 to full scale in 0.3 seconds.
                panel.GetComponent<UIAnchor>().relativeOffset = new Vector2( 0.5f, 0.5f );
                panel.SetActiveRecursively( true );
                UIHelper.Begin( panel.GetComponent<TweenScale>(), new Vector3( 0.3f, 0.3f, 1 ), new Vector3( 1, 1, 1 ), 0.3f, UITweener.Style.Once, null );
                // Waits out the tween's 0.3 seconds so that the feature view below appears only
                // after the dialog has finished growing.
                yield return new WaitForSeconds( 0.3f );
            } else {
                panel.SetActiveRecursively( true );
            }
            // Skipped when the state underneath is itself a dialog, so only a dialog opened over a
            // plain screen shows the feature view.
            if ( !( state is AbsShooterDialogCoroutineUIState ) && IsShowFeatureView() ) {
                Platform.ShowFeatureviewRect( Platform.LAND_BOTTOM );
            }
        }

        public override IEnumerator Usurped( AbsUIState state, params object[] messages ) {
            Hide( state );
            yield break;
        }

        public override IEnumerator Suppress( AbsUIState state, params object[] messages ) {
            GameObjectPool.Instance.Find( GoName() ).SetActiveRecursively( true );
            yield break;
        }

        public override IEnumerator Suppressed( AbsUIState state, params object[] messages ) {
            Hide( state );
            yield break;
        }

        /// <summary>
        /// next is the state taking over. The feature view is hidden only when that state is not a
        /// dialog, mirroring the check in Usurp.
        /// </summary>
        private void Hide( AbsUIState next ) {
            GameObjectPool.Instance.Find( GoName() ).SetActiveRecursively( false );
            if ( !( next is AbsShooterDialogCoroutineUIState ) && IsShowFeatureView() ) {
                Platform.HideFeatureview();
            }
        }
    }
}
