/*
 * Lists PvP shop items from server replies and handles buying them. Reset keeps the item list from
 * shop, enemy and contest replies, and ResetView binds each row's buy button to OnBuyClick with
 * its shop item. OnBuyClick sends a consume request through STATE_NET. Last then shows the bought
 * item in the chest-reward dialog and updates local item data, or shows a toast if the purchase
 * did not go through.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Cs;
using com.veltevia.gameserver.shooter;
using System.Linq;
using System.Collections.Generic;

public class PvpShopAdapter : AbsListAdapter<ShooterResponse.Types.ShopItem> {
	void Start(){
		ShooterClientPool.Instance.onRecv += OnRecv;
	}

	void OnDestroy(){
		ShooterClientPool.Instance.onRecv -= OnRecv;
	}
	
	public void Reset(ShooterResponse response){
		if(response == null){
			return;
		}
		if(response.Code == (uint)ShooterRequest.Types.Type.GetShopItems
		   || response.Code == (uint)ShooterRequest.Types.Type.GetEnemies
		   || response.Code == (uint)ShooterRequest.Types.Type.PlayerContest
		   || response.Code == (uint)ShooterRequest.Types.Type.EnemiesContest){
			Items = response.ShopItems.ShopItemList.ToList(); 
		}
	}
	
	#region implemented abstract members of AbsListAdapter
	public override void ResetView (int index, GameObject view)
	{
		ShooterResponse.Types.ShopItem item = GetItem (index);
		if(item != null){
            NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvpshop_01_gunname02"),"x"+item.ItemCount);
            NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvpshop_01_gunname01"),item.ItemTitle);
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view,"pvpshop_01_gunimage01"),item.ItemIcon,true);
			NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvpshop_01_nub11"),item.PriceCount.ToString());
			NGUIClick click = GetViewComponent<NGUIClick>(view,"pvpshop_01_btn10");
			// Listeners are cleared before the item is bound, so a reused row buys only its
			// current item.
			click.ClearListener();
			if(item.IsConsumables){
				click.obj = item;
				click.onClick += OnBuyClick;
			}else{
				ItemInfo info = ShooterData.Instance.GetItemInfo(item.ItemId);
				if(info != null && info.count >=1){
					click.obj = item;
					click.onClick += OnBuyClick;
				}else{
					click.obj = item;
					click.onClick += OnBuyClick;
				}
			}
		}
	}
	#endregion
	
	void OnBuyClick(GameObject go,object obj){
		ShooterResponse.Types.ShopItem item = (ShooterResponse.Types.ShopItem)obj;
		float tmpTime = Time.time;
		System.Action<ShooterResponse> cb = (ShooterResponse response) => {
			// If the reply took more than 1 s of game time, Last runs at once; otherwise it runs
			// after a further 0.3 s delay.
			if(Time.time - tmpTime > 1f){
				Last(item,response);
			}else{
				SingletonScript<Handler>.Instance.HandleDelay((Handler.Message m) => {
					Last(item,response);
				},0.3f);
			}
		};
		ShooterUIManager.Instance.Next("STATE_NET",ShooterClientPool.Instance.Consume(item.ItemId),cb);
	}

	void Last(ShooterResponse.Types.ShopItem item,ShooterResponse response){
		if(response == null){
			return;
		}
		// ShooterUIManager.Last runs before either outcome is shown.
		ShooterUIManager.Instance.Last ();
		if(response.Consume != null && response.Consume.Done){
			ItemInfo info = ShooterData.Instance.GetItemInfo(item.ItemId);
			// A one-entry reward list built from the shop item feeds the chest-reward dialog.
			RewardInfo rewardInfo = new RewardInfo();
			rewardInfo.ItemInfo_ID = item.ItemId;
			rewardInfo.rewardCount = item.ItemCount;
			ChestRewardAdapter adapter = GameObjectPool.Instance.FindComponent<ChestRewardAdapter>("ChestRewardAdapter1");
			adapter.Items = new List<RewardInfo>(){rewardInfo};
			adapter.Reset();
			ShooterUIManager.Instance.currentState.IsAvailable = true;
            ShooterUIManager.Instance.Next("STATE_CHEST_REWARD1");
			// Local item data is updated only when the server reports the consume as done.
			ShooterData.Instance.UpdateItemInfo("Buy",info,item.ItemCount,true,true);
			Singleton<FlurryLogger>.Instance.PVP_Shop_Consume(item.ItemId);
		}else {
			// Any other reply, including one with no Consume, is reported as not enough medals.
			SingletonScript<UIToaster>.Instance.Toast("Medal not enough");
		}
	}

	private void OnRecv(ShooterResponse response){
		Reset (response);
	}
}
