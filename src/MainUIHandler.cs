/*
 * Handles main-menu UI events: an item-shortage event opens the screen tied to the price item, a
 * PVP server response with rewards shows the weekly prize and claims it, and the name-change
 * dialog charges 500 of "item01" before sending the new name to the server. Ad slots are looked up
 * by button name and shown outside the guide. Screen changes go through ChangeState or
 * ShooterUIManager.Next, and server calls go through the "STATE_NET" state with a callback that
 * runs on the response.
 */
using Dev;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;
using com.veltevia.gameserver.shooter;

public class MainUIHandler : ShooterUIHandler
{
    public bool canClick;
    private float lastAction = 0;

    /// <summary>
    /// Maps a button's object name to the ad slot ID passed to ShowFullScreenAd; names not listed
    /// show no ad.
    /// </summary>
    private static readonly Dictionary<string, string> AdSlots = new Dictionary<string, string>
    {
        { "mainmenu_01_btn02", "12" },
        { "slyder_01_btn01", "13" },
        { "mainmenu_01_btn03", "14" },
        { "special_01_btn01", "15" },
        { "mainmenu_01_mission01", "16" },
        { "level_01_btn01", "17" },
        { "mainmenu_01_btn06", "18" },
        { "pvp_01_btn01", "19" },
        { "mainmenu_01_btn05", "20" },
        { "weapon_01_btn01", "21" },
        { "pvp_enemyfire1Button", "22" },
        { "ready_01_btn01", "23" },
        { "missioninfo_01_btn201", "24" },
        { "ready_01_start01", "26" }
    };

    public override void Awake()
    {
        base.Awake();
        // Paired with the Unregister in OnDestroy.
        EventManager.Instance.Register<ShooterData.ItemInfoEvent>(OnItemInfoEvent);
        DailyChallengeManager.Instance.GetTodayChallenges();
    }

    private void OnDestroy()
    {
        EventManager.Instance.Unregister<ShooterData.ItemInfoEvent>(OnItemInfoEvent);
    }

    private void OnItemInfoEvent(ShooterData.ItemInfoEvent itemInfoEvent)
    {
        try
        {
            ShooterData.ItemInfoEvent.Type type = itemInfoEvent.type;
            switch (type)
            {
                case ShooterData.ItemInfoEvent.Type.NotEnough:
                    // This switch and the if chain below both run, so a price of "item02" on an
                    // item whose ID holds "part_frag" goes to STATE_GOLD and then to
                    // STATE_PARTFRAG.
                    switch (itemInfoEvent.itemInfo.price)
                    {
                        case "item01":
                            ChangeState("STATE_CASH");
                            break;
                        case "item02":
                            ChangeState("STATE_GOLD");
                            break;
                        case "item03":
                            // Do nothing
                            break;
                    }

                    // string.Contains tests substrings, so "Fragment1" or "Fragment2" match this
                    // list; a null price makes Contains throw, and the catch below logs it.
                    if ("Fragment1,Fragment2".Contains(itemInfoEvent.itemInfo.price))
                    {
                        ChangeState("STATE_SLYDER");
                    }
                    else if ("Fragment3,Fragment4,Fragment5,Fragment6".Contains(itemInfoEvent.itemInfo.price))
                    {
                        SingletonScript<UIToaster>.Instance.Toast("More details in PVP Shop");
                    }
                    else if (!string.IsNullOrEmpty(itemInfoEvent.itemInfo.ID) && itemInfoEvent.itemInfo.ID.Contains("part_frag"))
                    {
                        ChangeState("STATE_PARTFRAG");
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            Log.E(ex);
        }
    }

    public static void CheckReward(ShooterResponse response)
    {
        if (response != null && response.HasRewards && response.Rewards != null)
        {
            SingletonScript<ShooterUIManager>.Instance.currentState.IsAvailable = true;
            // The adapter gets the reward list and is redrawn before the rewarded state opens.
            GameObjectPool.Instance.FindComponent<PvpRewardedAdapter>("PvpRewardedAdapter").Items = response.Rewards.RewardList.ToList();
            GameObjectPool.Instance.FindComponent<PvpRewardedAdapter>("PvpRewardedAdapter").Reset();
            // The rank is shown one higher than RewardRank, so 0 shows "#1"; [00ff00]...[-] is
            // NGUI color markup.
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_PVP_REWARDED", new TipsDialog.Message(string.Empty, string.Format("Weekly Prize Winner\n[00ff00]Rank:  #{0}[-]", response.RewardRank + 1), string.Empty, "COLLECT", () =>
            {
                // Runs on COLLECT: each reward is added locally except medal and score.
                for (int i = 0; i < response.Rewards.RewardList.Count; i++)
                {
                    ShooterResponse.Types.Reward reward = response.Rewards.RewardList[i];
                    switch (reward.ItemId)
                    {
                        case "medal":
                        case "score": // Do not give, as medal and score are refreshed by the backend
                            break;
                        default:
                            ShooterData.Instance.UpdateItemInfo("Reward", reward.ItemId, reward.ItemCount);
                            break;
                    }
                }
                Action<ShooterResponse> action = response1 =>
                {
                    SingletonScript<ShooterUIManager>.Instance.Next("STATE_PVP");
                };
                // The claim is sent to the server through STATE_NET, and STATE_PVP opens when the
                // response arrives.
                SingletonScript<ShooterUIManager>.Instance.Next("STATE_NET", ShooterClientPool.Instance.Rewarded(), action);
            }));
        }
    }

    /**默认的返回到上一个(Back)状态. */
    public override void BackState()
    {
        base.BackState();
    }

    private void OnLogin(ShooterResponse response)
    {
        ChangeState("STATE_PVP");
        // CheckReward runs after STATE_PVP is set, so a prize dialog comes after it.
        CheckReward(response);
    }

    private void OnRefresh(ShooterResponse response)
    {
        ChangeState("STATE_PVP");
        CheckReward(response);
    }

    #region ChangeName
    private void OnChange()
    {
        UILabel lbl = GameObjectPool.Instance.FindComponent<UILabel>("pvp_name_txt105");
        int nowCoin = ShooterData.Instance.GetItemInfo("item01").count; //当前拥有的coin
        // 500 is both the required balance and the amount charged below; a balance of 499 takes
        // the else branch.
        if (nowCoin >= 500)
        {
            if (lbl != null && string.IsNullOrEmpty(lbl.text))
            {
                SingletonScript<UIToaster>.Instance.Toast("Name can not be null!");
                return;
            }

            if (lbl != null && lbl.text.Length > 20)
            {
                SingletonScript<UIToaster>.Instance.Toast("Limited 20 characters(only A-Z,0-9)");
                return;
            }
            // The name is stored locally and the cost deducted before the server call, and
            // BackState closes the dialog first.
            Singleton<GameContext>.Instance.player_name = lbl.text;
            ShooterData.Instance.UpdateItemInfo("Use", "item01", -500, true, true);
            BackState();

            Action<ShooterResponse> action = response =>
            {
                ChangeState("STATE_PVP");
            };
            ChangeState("STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(lbl.text), action);
            Singleton<FlurryLogger>.Instance.Change_name();
        }
        else
        {
            ItemInfo info = new ItemInfo();
            info.price = "item01";
            // A NotEnough event with price "item01" makes OnItemInfoEvent switch to STATE_CASH.
            EventManager.Instance.Post(new ShooterData.ItemInfoEvent(info, ShooterData.ItemInfoEvent.Type.NotEnough));
        }
    }

    private void OnCloseName()
    {
        BackState();
    }
    #endregion ChangeName

    private static void OnQuit()
    {
        // Unused assets are unloaded and a collection forced before quitting.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Application.Quit();
    }

    #region PVP
    private void OnFight(ShooterResponse response)
    {
        ChangeState("STATE_PVP");
    }
    #endregion PVPm

    public void ShowAd(string name)
    {
        // No ads are shown while UIGuider.isGuide is non-zero.
        if (UIGuider.isGuide != 0)
        {
            return;
        }

        string slot;
        // The null check matters because Dictionary.TryGetValue throws on a null key; e.g.
        // "ready_01_btn01" shows slot "23".
        if (name != null && AdSlots.TryGetValue(name, out slot))
        {
            Adunion4Unity.Instance.ShowFullScreenAd(slot);
        }
    }
}
