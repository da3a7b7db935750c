/*
 * Loads every mission into the list and shows each one's name and finished-task count out of
 * three, plus the player's star total.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The achievements: the stars won in each mission, with the total.
    public class AchievementAdapter : AbsListAdapter<MissionInfo> {
        public UILabel total;

        public override void Reset() {
            Items = ShooterData.Instance.SelectAll<MissionInfo>();
            // The denominator allows three stars per mission, so 10 missions with 17 stars won
            // show 17/30.
            NGUIRes.SetText( total, ShooterData.Instance.GetMissionStarCount() + "/" + Items.Count * 3 );
            base.Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            MissionInfo mission = GetItem( index );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "name" ), mission.name );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "stars" ), mission.finished_task_count + "/3" );
        }
    }
}
