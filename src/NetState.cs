using System;
using System.Collections;
using com.veltevia.gameserver.shooter;
using Jalrinor.Cs;
using Jalrinor.UI;

/// <summary>
/// The wait for the game server: sends its request once the dialog is up and hands the reply to
/// the callback given with it.
/// </summary>
public class NetState : AbsShooterDialogCoroutineUIState {
    public override bool IsShowFeatureView() {
        return false;
    }

    public override ShowType GetShowType() {
        return ShowType.Immediately;
    }

    public override IEnumerator Usurp( AbsUIState state, params object[] messages ) {
        ShooterMessageHelper.OnType( messages ).Case<ShooterRequest, Action<ShooterResponse>>( ( request, callback ) =>
            SingletonScript<ShooterUIManager>.Instance.StartCoroutine( Send( request, callback ) ) );
        return base.Usurp( state, messages );
    }

    // The callback may change state, so the request goes out only when this state takes transitions.
    private IEnumerator Send( ShooterRequest request, Action<ShooterResponse> callback ) {
        do {
            yield return null;
        } while ( !IsAvailable );
        ShooterClientPool.Instance.Send( request, callback );
    }

    public override string GoName() {
        return "net_dialogpanel";
    }

    public override string Key() {
        return "STATE_NET";
    }
}
