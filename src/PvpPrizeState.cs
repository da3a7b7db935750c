using System.Collections;
using Jalrinor.Cs;
using Jalrinor.UI;

/// <summary>
/// The weekly prize brackets over the PvP screen, with the time left in the period.
/// </summary>
public class PvpPrizeState : AbsShooterDialogCoroutineUIState {
    public override bool IsShowFeatureView() {
        return false;
    }

    public override ShowType GetShowType() {
        return ShowType.Immediately;
    }

    public override IEnumerator Usurp( AbsUIState state, params object[] messages ) {
        IEnumerator coroutine = base.Usurp( state, messages );
        while ( coroutine.MoveNext() ) {
            yield return coroutine.Current;
        }
        GameObjectPool.Instance.FindComponent<PvpRewardAdapter>( "PvpRewardAdapter" ).Reset();
    }

    public override string GoName() {
        return "weeklyprize_01panel";
    }

    public override string Key() {
        return "STATE_PVP_PRIZE";
    }
}
