/*
 * Opens the prize dialog. It fills the dialog from any TipsDialog.Message among the messages, then
 * runs the base opening, and sparks the prize rows after that.
 */
using System.Collections;
using Jalrinor.Cs;
using Jalrinor.UI;

/// <summary>
/// The weekly prize dialog: the winner's rank, the prize rows sparking, and COLLECT.
/// </summary>
public class PvpRewardedState : AbsShooterDialogCoroutineUIState {
    public override bool IsShowFeatureView() {
        // No feature view opens under this dialog.
        return false;
    }

    public override IEnumerator Usurp( AbsUIState state, params object[] messages ) {
        ShooterMessageHelper.OnType( messages ).Case<TipsDialog.Message>( message =>
            GameObjectPool.Instance.FindComponent<TipsDialog>( "PvpRewardedDialog" ).Show( message ) );
        IEnumerator coroutine = base.Usurp( state, messages );
        // Steps the base coroutine inline, so Spark runs only after the scale-in wait has passed.
        while ( coroutine.MoveNext() ) {
            yield return coroutine.Current;
        }
        GameObjectPool.Instance.FindComponent<PvpRewardedAdapter>( "PvpRewardedAdapter" ).Spark();
    }

    public override string GoName() {
        return "pvprewarded_dialogpanel";
    }

    public override string Key() {
        return "STATE_PVP_REWARDED";
    }
}
