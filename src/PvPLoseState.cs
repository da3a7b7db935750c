/*
 * Shows the PvP defeat panel. Usurp records the loss in GameContext, then shows the playerInfo
 * name, the text "You Lose!" and the rank's military icon. It reads three rewards from the
 * opponent info and shows each at half its count. A slot is hidden when its item id is "medal" or
 * "score" or contains "PVP". The same filter decides which halved amounts are credited through
 * ThreadHandler, and the panel's entry tweens are then replayed.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using UnityEngine;
using com.veltevia.gameserver.shooter;

public class PvpLoseState : AbsShooterPanelCoroutineUIState {
    public PvpLoseState() : base() { }

    public override void Reset(global::Jalrinor.UI.AbsUIState fromState, params object[] messages)
    {

    }

    public override IEnumerator Usurp(global::Jalrinor.UI.AbsUIState state, params object[] messages)
    {
        GameContext.Instance.og_win = false;
        GameContext.Instance.tmp_failed++;
        GameObjectPool.Instance.Find("pvplose_01panel").SetActiveRecursively(true);
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        IsAvailable = true;

        // Rewards 0 to 2 are read directly, so the opponent info is expected to carry three
        // rewards.
        ShooterResponse.Types.Reward reward1 = param.enemyInfo.Rewards.GetReward(0);
        ShooterResponse.Types.Reward reward2 = param.enemyInfo.Rewards.GetReward(1);
        ShooterResponse.Types.Reward reward3 = param.enemyInfo.Rewards.GetReward(2);

        UILabel mname = GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_name");
        UILabel mrank = GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_rank");
        UISprite micon = GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_icon");
        mname.text = param.playerInfo.Name;
        mrank.text = "You Lose!";
        NGUIRes.SetIcon(micon, ShooterData.GetMilitaryIcon(param.playerInfo.Rank));

        UISprite star01 = GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star01");
        UILabel label01 = GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt01");
        // A slot is shown only when ItemId is neither "medal" nor "score" and does not contain
        // "PVP" (a case-sensitive match). ItemId must be non-null, because Contains is called on
        // it.
        if (!"medal".Equals(reward1.ItemId) && !"score".Equals(reward1.ItemId) && !reward1.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star01, reward1.ItemIcon);
            // Integer division halves the count and rounds down: 5 shows 2, and 1 shows 0.
            NGUIRes.SetText(label01, (reward1.ItemCount/2).ToString());
            star01.enabled = true;
            label01.enabled = true;
        }
        else
        {
            star01.enabled = false;
            label01.enabled = false;
        }
        UISprite star02 = GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star02");
        UILabel label02 = GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt02");
        if (!"medal".Equals(reward2.ItemId) && !"score".Equals(reward2.ItemId) && !reward2.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star02, reward2.ItemIcon);
            NGUIRes.SetText(label02, (reward2.ItemCount/2).ToString());
            star02.enabled = true;
            label02.enabled = true;
        }
        else
        {
            star02.enabled = false;
            label02.enabled = false;
        }

        UISprite star03 = GameObjectPool.Instance.FindComponent<UISprite>("pvplose_01_star03");
        UILabel label03 = GameObjectPool.Instance.FindComponent<UILabel>("pvplose_01_txt03");
        if (!"medal".Equals(reward3.ItemId) && !"score".Equals(reward3.ItemId) && !reward3.ItemId.Contains("PVP"))
        {
            NGUIRes.SetIcon(star03, reward3.ItemIcon);
            NGUIRes.SetText(label03, (reward3.ItemCount/2).ToString());
            star03.enabled = true;
            label03.enabled = true;
        }
        else
        {
            star03.enabled = false;
            label03.enabled = false;
        }

        // The worker delegate applies the same filter as the slots above, so exactly the displayed
        // items are credited, and at the displayed halved amounts. It captures reward1 to reward3,
        // and ThreadHandler decides when it runs.
        SingletonScript<ThreadHandler>.Instance.Run(delegate()
        {
            if (!"medal".Equals(reward1.ItemId) && !"score".Equals(reward1.ItemId) && !reward1.ItemId.Contains("PVP"))
            {
                // Credits half the reward to the "Mission" source; a count of 1 credits 0.
                ShooterData.Instance.UpdateItemInfo("Mission", reward1.ItemId, reward1.ItemCount / 2, false, false);
            }
            if (!"medal".Equals(reward2.ItemId) && !"score".Equals(reward2.ItemId) && !reward2.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward2.ItemId, reward2.ItemCount / 2, false, false);
            }
            if (!"medal".Equals(reward3.ItemId) && !"score".Equals(reward3.ItemId) && !reward3.ItemId.Contains("PVP"))
            {
                ShooterData.Instance.UpdateItemInfo("Mission", reward3.ItemId, reward3.ItemCount / 2, false, false);
            }
        });

        // The entry tweens belong to pvplose_01panel, the panel this state shows.
        TweenAnchor ts = GameObjectPool.Instance.FindComponent<TweenAnchor>("pvplose_01panel");
        TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("pvplose_01panel");

        ts.ResetToBeginning();
        ts.enabled = true;
        ta.ResetToBeginning();
        ta.enabled = true;

        yield return null;
    }

    public override string Key()
    {
        return "STATE_PVP_LOSE";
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
        return "pvplose_01panel";
    }
}
