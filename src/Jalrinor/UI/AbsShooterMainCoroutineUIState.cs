using System.Collections;

namespace Jalrinor.UI {
    /// <summary>
    /// A full-screen menu: entering or coming back shows its panel and resets it; it hides when another screen
    /// replaces it, and stays beneath a dialog, which on closing leaves it as it is.
    /// </summary>
    public abstract class AbsShooterMainCoroutineUIState : AbsShooterCoroutineUIState {
        public abstract void Reset( AbsUIState fromState, params object[] messages );

        public override IEnumerator Usurp( AbsUIState state, params object[] messages ) {
            return Show( state, messages, true );
        }

        public override IEnumerator Usurped( AbsUIState state, params object[] messages ) {
            return Hide( state );
        }

        public override IEnumerator Suppress( AbsUIState state, params object[] messages ) {
            return Show( state, messages, !( state is AbsShooterDialogCoroutineUIState ) );
        }

        public override IEnumerator Suppressed( AbsUIState state, params object[] messages ) {
            return Hide( state );
        }

        private IEnumerator Show( AbsUIState state, object[] messages, bool reset ) {
            GameObjectPool.Instance.Find( GoName() ).SetActiveRecursively( true );
            if ( reset ) {
                Reset( state, messages );
            }
            yield break;
        }

        private IEnumerator Hide( AbsUIState next ) {
            if ( !( next is AbsShooterDialogCoroutineUIState ) ) {
                GameObjectPool.Instance.Find( GoName() ).SetActiveRecursively( false );
            }
            yield break;
        }
    }
}
