using System.Collections;
using Jalrinor.Cs;
using Jalrinor.UI;

/// <summary>
/// The medal shop over the PvP screen, listing the items of the last server reply.
/// </summary>
public class PvpShopState : AbsShooterDialogCoroutineUIState {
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
        GameObjectPool.Instance.FindComponent<PvpShopAdapter>( "PvpShopAdapter" ).Reset();
    }

    public override string GoName() {
        return "pvpshop_01panel";
    }

    public override string Key() {
        return "STATE_PVP_SHOP";
    }
}
