/*
 * Lists rewards received from PvP as rows of an icon and a count. Spark submits a UIHalo103Loader
 * particle task on each row view's UIAnchor.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;
using Jalrinor.Tasks;
using com.veltevia.gameserver.shooter;

public class PvpRewardedAdapter : AbsListAdapter<ShooterResponse.Types.Reward> {
	#region implemented abstract members of AbsListAdapter

	public override void ResetView (int index, GameObject view)
	{
        ShooterResponse.Types.Reward rewadInfo = GetItem(index);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "chestreward1_dialog_reward_icon"), rewadInfo.ItemIcon, true);
        // The count is prefixed with x, so 5 shows as x5.
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "chestreward1_dialog_reward_count"), "x" + rewadInfo.ItemCount);
	}
    #endregion

    public void Spark(){
		for(int count = 0;count < views.Count;count++){
			TaskManager.Instance.Submit(new UIParticleTask(views[count].GetComponent<UIAnchor>(),"UIHalo103Loader",1f));
		}
	}
}
