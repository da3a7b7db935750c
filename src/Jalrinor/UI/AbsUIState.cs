using System.Collections;
using Jalrinor.Cs;

namespace Jalrinor.UI {
    /// <summary>
    /// A screen of the UI state machine. Usurp: shown going forward (state = the previous one);
    /// Usurped: covered or replaced by state; Suppress: back in view after state closes;
    /// Suppressed: closed going back to state. Coming back shows a state as going forward does,
    /// unless a family says otherwise.
    /// </summary>
    public abstract class AbsUIState {
        public abstract IEnumerator Usurp( AbsUIState state, params object[] messages );

        public abstract IEnumerator Usurped( AbsUIState state, params object[] messages );

        public virtual IEnumerator Suppress( AbsUIState state, params object[] messages ) {
            return Usurp( state, messages );
        }

        public virtual IEnumerator Suppressed( AbsUIState state, params object[] messages ) {
            return Usurped( state, messages );
        }

        public abstract string Key();

        // The panel GameObject name; null for a state without a panel.
        public virtual string GoName() {
            return null;
        }

        public virtual AbsUIState LastState { get; set; }

        public virtual bool IsAvailable { get; set; }

        protected void ChangeState( string key, params object[] messages ) {
            SingletonScript<ShooterUIManager>.Instance.Next( key, messages );
        }

        protected void BackState() {
            SingletonScript<ShooterUIManager>.Instance.Last();
        }
    }
}
