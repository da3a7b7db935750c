/*
 * Lists today's challenges from DailyChallengeManager. Each row shows the description, the
 * progress against the goal, and the reward item's icon and count. The claim button can be seen
 * and tapped only while a challenge is done and not yet rewarded. OnClaim repeats that check,
 * marks and stores the challenge, grants the reward, and rebuilds the list.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // Today's challenges with their progress; a done challenge is claimed once for its reward.
    public class DailyChallengeAdapter : AbsListAdapter<DailyChallengeInfo> {
        public override void Reset() {
            Items = DailyChallengeManager.Instance.GetTodayChallenges();
            base.Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            DailyChallengeInfo info = GetItem( index );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "description" ), info.description );
            // For example, progress 3 with goal 5 shows 3/5.
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "progress" ), info.progress + "/" + info.goal );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "reward_icon" ), ShooterData.Instance.GetItemInfo( info.reward_item ).icon );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "reward_count" ), "X" + info.reward_count );
            NGUIClick claim = GetViewComponent<NGUIClick>( view, "claim" );
            claim.ClearListener();
            // The dialog shows after this reset and turns every child on, so the claim is hidden, not deactivated.
            bool claimable = info.isDone && !info.is_rewarded;
            // The sprite and collider are toggled together, so an unclaimable button is both
            // invisible and ignores taps.
            claim.GetComponent<UISprite>().enabled = claimable;
            claim.GetComponent<Collider>().enabled = claimable;
            claim.obj = info;
            claim.onClick += OnClaim;
        }

        private void OnClaim( GameObject go, object obj ) {
            DailyChallengeInfo info = (DailyChallengeInfo)obj;
            // Rechecked here because the row may be stale. is_rewarded is set and stored through
            // ShooterData.Update before the reward item is added, which blocks a second claim.
            if ( info.isDone && !info.is_rewarded ) {
                info.is_rewarded = true;
                ShooterData.Instance.Update( info );
                ShooterData.Instance.UpdateItemInfo( "Reward", info.reward_item, info.reward_count );
                // Rebuilding redraws the row, so its claim button is hidden.
                Reset();
            }
        }
    }
}
