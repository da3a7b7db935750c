/*
 * Shows the PvP victory panel. Usurp records the win, then shows the playerInfo name, the text
 * "You Win!" and the rank's military icon. Each of the three opponent rewards fills a slot: ids
 * containing "PVP" are resolved through ShooterData.Reward, and the first resolved entry supplies
 * the icon and count. Other ids are shown with their own icon and their full count. Only rewards
 * that are not "medal", "score" or a "PVP" id are credited, at full count, in a delegate run
 * through ThreadHandler.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using UnityEngine;
using com.veltevia.gameserver.shooter;
using System.Collections.Generic;

public class PvpWinState : AbsShooterPanelCoroutineUIState {
    public PvpWinState() : base() { }

    public override void Reset(global::Jalrinor.UI.AbsUIState fromState, params object[] messages)
    {

    }

    public override IEnumerator Usurp(global::Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        GameContext.Instance.og_win = true;
        GameObjectPool.Instance.Find("pvpwin_01panel").SetActiveRecursively(true);
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        IsAvailable = true;

        // Rewards 0 to 2 are read directly, so the opponent info is expected to carry three
        // rewards, each with a non-null ItemId.
        ShooterResponse.Types.Reward reward1 = param.enemyInfo.Rewards.GetReward(0);
        ShooterResponse.Types.Reward reward2 = param.enemyInfo.Rewards.GetReward(1);
        ShooterResponse.Types.Reward reward3 = param.enemyInfo.Rewards.GetReward(2);
        List<RewardInfo> rewardInfo1 = null;
        List<RewardInfo> rewardInfo2 = null;
        List<RewardInfo> rewardInfo3 = null;
        // Only "PVP" ids are resolved; for any other id the list stays null, and the slot code
        // below uses that to pick its branch.
        if (reward1.ItemId.Contains("PVP"))
            rewardInfo1 = ShooterData.Instance.Reward(reward1.ItemId, 1, true);
        if (reward2.ItemId.Contains("PVP"))
            rewardInfo2 = ShooterData.Instance.Reward(reward2.ItemId, 1, true);
        if (reward3.ItemId.Contains("PVP"))
            rewardInfo3 = ShooterData.Instance.Reward(reward3.ItemId, 1, true);

        UILabel mname = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_name");
        UILabel mrank = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_rank");
        UISprite micon = GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_icon");
        mname.text = param.playerInfo.Name;
        mrank.text = "You Win!";
        NGUIRes.SetIcon(micon, ShooterData.GetMilitaryIcon(param.playerInfo.Rank));

        UISprite star01 = GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star01");
        UILabel label01 = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt01");
        // Each slot makes a three-way choice. A non-empty resolved list shows its first entry's
        // item icon and rewardCount, and any further entries go unshown. A non-PVP id shows the
        // server's icon and count. A PVP id that resolved to nothing hides the slot.
        if (rewardInfo1 != null && rewardInfo1.Count > 0)
        {
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo1[0].ItemInfo_ID);
            NGUIRes.SetIcon(star01, itemInfo.icon);
            NGUIRes.SetText(label01, rewardInfo1[0].rewardCount.ToString());
            star01.enabled = true;
            label01.enabled = true;
        }
        else if (!reward1.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star01, reward1.ItemIcon);
            // The full count is shown, not halved as on the defeat panel, and medal and score
            // rewards are displayed here too.
            NGUIRes.SetText(label01, reward1.ItemCount.ToString());
            star01.enabled = true;
            label01.enabled = true;
        }
        else
        {
            star01.enabled = false;
            label01.enabled = false;
        }
        UISprite star02 = GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star02");
        UILabel label02 = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt02");
        if (rewardInfo2 != null && rewardInfo2.Count > 0)
        {
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo2[0].ItemInfo_ID);
            NGUIRes.SetIcon(star02, itemInfo.icon);
            NGUIRes.SetText(label02, rewardInfo2[0].rewardCount.ToString());
            star02.enabled = true;
            label02.enabled = true;
        }
        else if (!reward2.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star02, reward2.ItemIcon);
            NGUIRes.SetText(label02, reward2.ItemCount.ToString());
            star02.enabled = true;
            label02.enabled = true;
        }
        else
        {
            star02.enabled = false;
            label02.enabled = false;
        }

        UISprite star03 = GameObjectPool.Instance.FindComponent<UISprite>("pvpwin_01_star03");
        UILabel label03 = GameObjectPool.Instance.FindComponent<UILabel>("pvpwin_01_txt03");
        if (rewardInfo3 != null && rewardInfo3.Count > 0)
        {
            ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(rewardInfo3[0].ItemInfo_ID);
            NGUIRes.SetIcon(star03, itemInfo.icon);
            NGUIRes.SetText(label03, rewardInfo3[0].rewardCount.ToString());
            star03.enabled = true;
            label03.enabled = true;
        }
        else if (!reward3.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star03, reward3.ItemIcon);
            NGUIRes.SetText(label03, reward3.ItemCount.ToString());
            star03.enabled = true;
            label03.enabled = true;
        }
        else
        {
            star03.enabled = false;
            label03.enabled = false;
        }

        // Medal, score and PVP ids are left out here, so medal and score rewards are displayed
        // above but not credited by this delegate.
        SingletonScript<ThreadHandler>.Instance.Run(delegate()
        {
            if (!"medal".Equals(reward1.ItemId) && !"score".Equals(reward1.ItemId) && !reward1.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward1.ItemId, reward1.ItemCount, false, false);
            }
            if (!"medal".Equals(reward2.ItemId) && !"score".Equals(reward2.ItemId) && !reward2.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward2.ItemId, reward2.ItemCount, false, false);
            }
            if (!"medal".Equals(reward3.ItemId) && !"score".Equals(reward3.ItemId) && !reward3.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward3.ItemId, reward3.ItemCount, false, false);
            }
        });

        yield return null;
    }
    public override string Key()
    {
        return "STATE_PVP_WIN";
    }
    /// <summary>
    /// Always null, so this state names no previous state to go back to.
    /// </summary>
    public override global::Jalrinor.UI.AbsUIState LastState
    {
        get { return null; }
    }
    public override string GoName()
    {
        return "pvpwin_01panel";
    }
}
