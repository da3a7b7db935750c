/*
 * Runs rewarded video ads for the shooter. Each reward type, keyed by a string, has a view counter
 * and a maximum. A finished video credits an item chosen from the type and its counter, and
 * listeners are told through EventManager. ShowVideo starts the ad and registers Reward as its
 * completion callback. Reward shows the reward dialog, updates the player's item data and then
 * raises the counter, so GetReward sees the count from before the current view. Bucks and coins
 * keep no counter of their own and share the normal one.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Events;

public class ShooterVideoAds : AbsVideoAds<ShooterVideoAds>, IEvent {
    /// <summary>
    /// Returned by GetMaxCount for types with no cap on views.
    /// </summary>
    public const int UNLIMIT = -1;
    public const string TYPE_NORMAL = "normal";
    public const string TYPE_ENERGY = "energy";
    public const string TYPE_LOTTERY = "lottery";
    public const string TYPE_BUCKS = "bucks";
    public const string TYPE_COINS = "coins";

    /// <summary>
    /// Item IDs credited in ShooterData; Reward compares them against ItemInfo.ID.
    /// </summary>
    public const string ID_ENERGY = "item03";
    public const string ID_COINS = "item02";
    public const string ID_BUCKS = "item01";
    public const string ID_LOTTERY = "free_roll";

    public override void VideoReady() {
        base.VideoReady();
        // Posting itself lets listeners react when ad availability changes.
        EventManager.Instance.Post( this );
    }

    public override void VideoUnready() {
        base.VideoUnready();
        EventManager.Instance.Post( this );
    }

    public bool IsKeyAvailable( string key ) {
        // Every key is reported as available, whatever its count.
        return true;
    }

    public override void ShowVideo( string id ) {
        // The requested id is kept in currentId before the ad starts; the callback calls the
        // parameterless Reward, not Reward(id).
        currentId = id;
        Debug.Log( id );
        Adunion4Unity.Instance.ShowVideoAd("41");
        AdVedioCallBack.Instance.SetCallback(() => { Reward(); });
    }

    public override int GetCurrentCount( string key ) {
        // Bucks and coins map to the normal counter, so watching either one raises the count that
        // GetReward uses for normal videos.
        switch ( key ) {
        case TYPE_BUCKS:
        case TYPE_COINS:
            return base.GetCurrentCount( TYPE_NORMAL );
        default:
            return base.GetCurrentCount( key );
        }
    }

    public override void SetCurrentCount( string key, int count ) {
        switch ( key ) {
        case TYPE_BUCKS:
        case TYPE_COINS:
            base.SetCurrentCount( TYPE_NORMAL, count );
            break;
        default:
            base.SetCurrentCount( key, count );
            break;
        }
    }

    public override int GetMaxCount( string key ) {
        // Energy and lottery allow one view, coins allow three, and normal and bucks have no cap;
        // an unknown key gets 0.
        switch ( key ) {
        case TYPE_NORMAL:
            return UNLIMIT;
        case TYPE_ENERGY:
            return 1;
        case TYPE_LOTTERY:
            return 1;
        case TYPE_BUCKS:
            return UNLIMIT;
        case TYPE_COINS:
            return 3;
        default:
            return 0;
        }
    }

    public override void Reset() {
        // Bucks and coins need no reset of their own because they share the normal counter.
        SetCurrentCount( TYPE_NORMAL, 0 );
        SetCurrentCount( TYPE_ENERGY, 0 );
        SetCurrentCount( TYPE_LOTTERY, 0 );
    }

    public override void Reward( string key ) {
        ItemInfo itemInfo = GetReward( key );

        ItemInfo energy = ShooterData.Instance.GetItemInfo( ID_ENERGY );
        // For any key, if five more energy would reach the limit while the energy screen is open,
        // that screen is closed first; for example, a count of 46 with a limit of 50 gives 51 >=
        // 50.
        if ( energy.count + 5 >= energy.count_limit && SingletonScript<ShooterUIManager>.Instance.currentStateName.Equals( "STATE_ENERGY" ) ) {
            SingletonScript<ShooterUIManager>.Instance.Last();
        }

        // Both dialog callbacks show the same balloon over the dialog button and then go back one
        // UI state.
        SingletonScript<ShooterUIManager>.Instance.Next( "STATE_REWARD", new TipsDialog.Message(
                                                                                                    string.Empty,
                                                                                                    "Video Reward",
                                                                                                    "+" + itemInfo.count,
                                                                                                    "COLLECT",
                                                                                                    itemInfo.icon,
                                                                                                    () => {
                SingletonScript<UIBallon>.Instance.Show( GameObjectPool.Instance.FindComponent<UIAnchor>( "reward_dialog_btn01" ), itemInfo.icon, "+" + itemInfo.count, new Vector2( 0f, 0.1f ), new Vector2( 0, 0 ), 0.75f );
                SingletonScript<ShooterUIManager>.Instance.Last();
            },
                                                                                                    () => {
                SingletonScript<UIBallon>.Instance.Show( GameObjectPool.Instance.FindComponent<UIAnchor>( "reward_dialog_btn01" ), itemInfo.icon, "+" + itemInfo.count, new Vector2( 0f, 0.1f ), new Vector2( 0, 0 ), 0.75f );
                SingletonScript<ShooterUIManager>.Instance.Last();
            },
                                                                                                    false
            ) );

        if ( itemInfo.ID != null ) {
            Debug.Log( itemInfo.ID );
        }

        // Every known ID is credited the same way; the lottery also refreshes the slider view
        // named "UISlyder".
        switch ( itemInfo.ID ) {
        case ID_COINS:
            ShooterData.Instance.UpdateItemInfo( "Video", itemInfo.ID, itemInfo.count, true, false );
            break;
        case ID_BUCKS:
            ShooterData.Instance.UpdateItemInfo( "Video", itemInfo.ID, itemInfo.count, true, false );
            break;
        case ID_ENERGY:
            ShooterData.Instance.UpdateItemInfo( "Video", itemInfo.ID, itemInfo.count, true, false );
            break;

        case ID_LOTTERY:
            ShooterData.Instance.UpdateItemInfo( "Video", itemInfo.ID, itemInfo.count, true, false );
            GameObjectPool.Instance.FindComponent<SlyderAdapter>( "UISlyder" ).UpdateInfo();
            break;
        default:
            break;
        }

        // The counter rises only after crediting, so the next GetReward sees this view.
        SetCurrentCount( key, GetCurrentCount( key ) + 1 );
        EventManager.Instance.Post( this );
    }

    public ItemInfo GetReward( string key ) {
        ItemInfo info = null;
        switch ( key ) {
        case TYPE_NORMAL:
            // Counts 0, 1 and 2 each give one item02, so the first three normal videos pay that,
            // and the fourth, at count 3, pays 200 of item01.
            if ( GetCurrentCount( TYPE_NORMAL ) < 3 ) {
                info = new ItemInfo();
                info.ID = ID_COINS;
                info.icon = "UI/All0.gold_02";
                info.count = 1;
            }
            else {
                info = new ItemInfo();
                info.ID = ID_BUCKS;
                info.icon = "UI/All0.money_02";
                info.count = 200;
            }
            break;
        case TYPE_ENERGY:
            info = new ItemInfo();
            info.ID = ID_ENERGY;
            info.icon = "UI/All0.power_02";
            info.count = 5;
            break;
        case TYPE_LOTTERY:
            info = new ItemInfo();
            info.ID = ID_LOTTERY;
            info.icon = "UI/All0.ringicon_01";
            info.count = 1;
            break;
        case TYPE_BUCKS:
            info = new ItemInfo();
            info.ID = ID_BUCKS;
            info.icon = "UI/All0.money_02";
            info.count = 200;
            break;
        case TYPE_COINS:
            info = new ItemInfo();
            info.ID = ID_COINS;
            info.icon = "UI/All0.gold_02";
            info.count = 1;
            break;
        }
        // An unknown key leaves info null.
        return info;
    }
}
