/*
 * Leaves Items as the caller set them. Each reward row looks up its ItemInfo_ID for icon and name
 * and shows the count with an X prefix, e.g. X5.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The items just bought, shown in the chest reward dialog.
    public class ChestRewardAdapter : AbsListAdapter<RewardInfo> {
        public override void ResetView( int index, GameObject view ) {
            RewardInfo reward = GetItem( index );
            ItemInfo item = ShooterData.Instance.GetItemInfo( reward.ItemInfo_ID );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "icon" ), item.icon );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "name" ), item.name );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "count" ), "X" + reward.rewardCount );
        }
    }
}
