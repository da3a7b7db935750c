/*
 * Fills each row of a daily-reward list from the DailyRewardInfo table and sets the row's sprites
 * and labels by that day's state from ShooterDailyBonus. Rows are matched to days by list index,
 * which ResetView also stores on the claim button. Clicking that button claims the day by index,
 * redraws the list through Reset and plays a halo effect on the button.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;

public class DailyRewardAdapter : AbsListAdapter<DailyRewardInfo>
{
    /// <summary>
    /// Holds the last clicked claim button; OnReward sets it.
    /// </summary>
    public GameObject btnGo;

    private void Start()
    {
        // The rows come from the full DailyRewardInfo table, so list index i stands for the i-th
        // table row and is the day index passed to GetDailyState and Reward.
        Items = ShooterData.Instance.SelectAll<DailyRewardInfo>();
    }

    public override void ResetView(int index, GameObject view)
    {
        DailyRewardInfo info = GetItem(index);
        if (info != null)
        {
            GetViewComponent<UILabel>(view, "dailyreward_01_txt102").text = info.name;
            GetViewComponent<UILabel>(view, "dailyreward_01_nub12").text = "X" + info.reward_count;
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "dailyreward_01_item01"), info.icon);
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "dailyreward_01_item02"), info.icon2);

            UISprite sDraw = GetViewComponent<UISprite>(view, "dailyreward_01_item03");
            UISprite sOk = GetViewComponent<UISprite>(view, "dailyreward_01_btn01");
            UISprite sGot = GetViewComponent<UISprite>(view, "dailyreward_01_btn02");
            // Looked up by the same name as the name label above, so any state that disables
            // lblReward also hides the reward name.
            UILabel lblReward = GetViewComponent<UILabel>(view, "dailyreward_01_txt102");
            UILabel lblOk = GetViewComponent<UILabel>(view, "dailyreward_01_txt103");
            UILabel lblGot = GetViewComponent<UILabel>(view, "dailyreward_01_txt104");
            // Each state shows a fixed mix of the three sprites and three labels; a state outside
            // these cases leaves them as the reused view last had them.
            switch (ShooterDailyBonus.Instance.GetDailyState(index))
            {
                case Jalrinor.Achievements.AbsDailyBonusEvent.DailyState.REWARDED:
                    sDraw.enabled = false;
                    sOk.enabled = true;
                    sGot.enabled = false;
                    lblReward.enabled = false;
                    lblOk.enabled = true;
                    lblGot.enabled = false;
                    NGUIClick click = GetViewComponent<NGUIClick>(view, "dailyreward_01_btn01");
                    // Views are reused, so old listeners are cleared before OnReward is added;
                    // otherwise one click could run OnReward more than once.
                    click.ClearListener();
                    // OnReward casts this back to int to find the day.
                    click.obj = index;
                    click.onClick += OnReward;
                    break;
                case Jalrinor.Achievements.AbsDailyBonusEvent.DailyState.UNREWARDED:
                    sDraw.enabled = false;
                    sOk.enabled = false;
                    sGot.enabled = true;
                    lblReward.enabled = true;
                    lblOk.enabled = false;
                    lblGot.enabled = false;
                    break;
                case Jalrinor.Achievements.AbsDailyBonusEvent.DailyState.UNUNLOCKED:
                    sDraw.enabled = true;
                    sOk.enabled = false;
                    sGot.enabled = true;
                    lblReward.enabled = false;
                    lblOk.enabled = false;
                    lblGot.enabled = true;
                    break;
            }
        }
    }

    private void OnReward(GameObject go, object obj)
    {
        btnGo = go;
        int index = (int)obj;
        DailyRewardInfo info = GetItem(index);
        // The day is claimed before Reset redraws, so the redrawn row shows its new state.
        ShooterDailyBonus.Instance.Reward(index);
        Reset();
        // Reward effect
        Singleton<TaskManager>.Instance.Submit(new UIParticleTask(go.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
    }
}
