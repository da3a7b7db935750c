/*
 * Drives a shop list of weapons, with one table row per WeaponInfo and a panel on each row that
 * shows the weapon's current purchase state. Reset rebuilds every row through ResetView, which
 * picks one of four panels (special sale, early unlock, buy, or upgrade/equip) and binds that
 * panel's buttons to the click handlers below. Each handler changes GameContext or ShooterData and
 * then calls Reset again, immediately or after a short delay, so the rows show the new state.
 * Update counts down the special-sale timer on every frame, and a BgTimer event for the
 * "WEAPON_SPECIAL" session forces a full rebuild.
 */
using UnityEngine;
using System;

using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;

public class ShopWeaponAdapter : AbsUITableListAdapter<WeaponInfo> {
	private int repositionCount;

	/// <summary>
	/// Set to the current UTC time at the start of every Update.
	/// </summary>
	private DateTime now;
	/// <summary>
	/// Set by ResetView to the BgTimer entry for the last special-sale row it rendered, so only
	/// that row's countdown is refreshed in Update.
	/// </summary>
	private BgTimer.BgTimerItem specialItem;
	/// <summary>
	/// The countdown label of that same special-sale row, paired with specialItem.
	/// </summary>
	private UILabel specialTime;

	/// <summary>
	/// Registering in Start and unregistering in OnDestroy keeps this handler subscribed only while
	/// the component exists.
	/// </summary>
	void Start() {
		EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
	}

	void OnDestroy() {
		EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
	}

	/// <summary>
	/// Only the exact session "WEAPON_SPECIAL" triggers a rebuild, and other BgTimer items are
	/// ignored.
	/// </summary>
	void OnTimer(BgTimer.BgTimerItem item) {
		if (item.session == "WEAPON_SPECIAL") {
			Reset();
		}
	}

	/// <summary>
	/// Reuses or creates one view per item, then removes any views left over from an earlier,
	/// longer list, and finally repositions the table so the rows lay out again.
	/// </summary>
	public override void Reset() {
		uiTable.gameObject.SetActiveRecursively(true);
		
		for (int i = 0; i < GetItemCount(); ++i) {
			// Each row is reset inside its own try, so an exception in one row is logged and the
			// other rows are still drawn.
			try {
				ResetView(i, GetOrNewView(i));
			} catch (Exception e) {
				Dev.Log.E(e);
			}
		}
		
		for (int i = GetItemCount(); i < GetViewCount(); ++i) {
			RemoveView(i);
		}
		
		uiTable.Reposition();
	}

	void Update() {
		now = DateTime.UtcNow;
		if (specialTime != null && specialItem != null) {
			// Remaining time is the timer's end time minus the time captured in this frame.
			TimeSpan timeSpan = specialItem.time - now;
			// Rebuilding from hours, minutes and seconds drops the Days part and any fraction: 1
			// day 2 h 3 m 4.5 s is shown as 02:03:04.
			timeSpan = new TimeSpan(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			specialTime.text = timeSpan.ToString();
		}
	}

	/// <summary>
	/// The branches are checked in order, so an unowned weapon on special sale shows the sale panel
	/// even if it is also level-locked. Exactly one of the four child panels is active after each
	/// call.
	/// </summary>
	public override void ResetView(int index, GameObject view) {
		WeaponInfo weaponInfo = GetItem(index);
		
		NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weapon_item_gun_icon"), weaponInfo.icon_id);
		NGUIRes.SetText(GetViewComponent<UILabel>(view, "weapon_item_gun_name"), weaponInfo.name);
		// The brackets hold NGUI colour codes: the "Power" header gets one colour, and the
		// current-to-max values get green.
		NGUIRes.SetText(GetViewComponent<UILabel>(view, "weapon_item_gun_power"), string.Format("[F6DC97]Power\n[-]{0}[00ff00]->{1}[-]", weaponInfo.power, weaponInfo.powerMax));
		
		if (!weaponInfo.isOwned && weaponInfo.isSpecialSale) {
			view.transform.Find("special").gameObject.SetActiveRecursively(true);
			view.transform.Find("buy").gameObject.SetActiveRecursively(false);
			view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
			view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);
			
			NGUIClick buyBtn = GetViewComponent<NGUIClick>(view, "special/weapon_item_buy_btn");
			// Clearing listeners before adding one keeps a reused view from stacking handlers when
			// Reset runs many times.
			buyBtn.ClearListener();
			buyBtn.obj = weaponInfo;
			buyBtn.onClick += OnSpecialClick;
			ItemInfo iteminfo = ShooterData.Instance.GetItemInfo(weaponInfo.ID);
			// The weapon's item record holds the ID of the currency item, and that record supplies
			// the currency icon.
			ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(iteminfo.price);
			
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "special/weapon_item_buy_btn/weapon_item_price_icon"), priceInfo.icon);
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "special/weapon_item_buy_btn/weapon_item_price_label"), iteminfo.price_count.ToString());
			
			// The special price can use a different currency, so its icon is looked up from
			// special_price_tye rather than from the normal price.
			ItemInfo specialInfo = ShooterData.Instance.GetItemInfo(weaponInfo.special_price_tye);
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "special/weapon_item_buy_btn/weapon_item_new_price_icon"), specialInfo.icon);
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "special/weapon_item_buy_btn/weapon_item_new_price_label"), weaponInfo.special_price.ToString()); 
			
			specialTime = GetViewComponent<UILabel>(view, "special/mainmenu_01_shoptime01/mainmenu_01_time01");
			specialItem = SingletonScript<BgTimer>.Instance.GetItem("WEAPON_SPECIAL" + weaponInfo.ID);
		} else if (!weaponInfo.isOwned && !weaponInfo.limit_unlocked && weaponInfo.limit_level > Singleton<GameContext>.Instance.player_level) {
			view.transform.Find("special").gameObject.SetActiveRecursively(false);
			view.transform.Find("buy").gameObject.SetActiveRecursively(false);
			view.transform.Find("unlock").gameObject.SetActiveRecursively(true);
			view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);
			
			NGUIClick unlockBtn = GetViewComponent<NGUIClick>(view, "unlock/weapon_item_buy_btn");
			unlockBtn.ClearListener();
			unlockBtn.obj = weaponInfo;
			unlockBtn.onClick += OnUnlockClick;
			
			ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(weaponInfo.limit_price_type);
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "unlock/weapon_item_buy_btn/weapon_item_price_icon"), priceInfo.icon);
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "unlock/weapon_item_buy_btn/weapon_item_price_label"), weaponInfo.limit_price_count.ToString());
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "unlock/weapon_item_gun_unlock_label"), "Lv." + weaponInfo.limit_level);
		} else if (!weaponInfo.isOwned) {
			view.transform.Find("special").gameObject.SetActiveRecursively(false);
			view.transform.Find("buy").gameObject.SetActiveRecursively(true);
			view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
			view.transform.Find("upgrade").gameObject.SetActiveRecursively(false);
			
			NGUIClick buyBtn = GetViewComponent<NGUIClick>(view, "buy/weapon_item_buy_btn");
			buyBtn.ClearListener();
			buyBtn.obj = weaponInfo;
			buyBtn.onClick += OnBuyClick;
			ItemInfo iteminfo = ShooterData.Instance.GetItemInfo(weaponInfo.ID);
			ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(iteminfo.price);
			
			NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "buy/weapon_item_buy_btn/weapon_item_price_icon"), priceInfo.icon);
			NGUIRes.SetText(GetViewComponent<UILabel>(view, "buy/weapon_item_buy_btn/weapon_item_price_label"), iteminfo.price_count.ToString());
		} else {
			view.transform.Find("special").gameObject.SetActiveRecursively(false);
			view.transform.Find("buy").gameObject.SetActiveRecursively(false);
			view.transform.Find("unlock").gameObject.SetActiveRecursively(false);
			view.transform.Find("upgrade").gameObject.SetActiveRecursively(true);
			
			WeaponInfo weapon1 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
			WeaponInfo weapon2 = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon2);
			if (weaponInfo.ID.Equals(weapon1.ID)) {
				view.transform.Find("upgrade/weapon_item_equip_btn").gameObject.SetActiveRecursively(false);
				view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject.SetActiveRecursively(true);
			} else if (weaponInfo.ID.Equals(weapon2.ID)) {
				view.transform.Find("upgrade/weapon_item_equip_btn").gameObject.SetActiveRecursively(false);
				view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject.SetActiveRecursively(true);
			} else {
				view.transform.Find("upgrade/weapon_item_equip_btn").gameObject.SetActiveRecursively(true);
				view.transform.Find("upgrade/weapon_item_equiped_btn").gameObject.SetActiveRecursively(false);
			}
			
			NGUIClick upgradeBtn = GetViewComponent<NGUIClick>(view, "upgrade/weapon_item_upgrade_btn");
			upgradeBtn.ClearListener();
			upgradeBtn.obj = weaponInfo;
			upgradeBtn.onClick += OnUpgradeClick;
			
			NGUIClick equipBtn = GetViewComponent<NGUIClick>(view, "upgrade/weapon_item_equip_btn");
			equipBtn.ClearListener();
			equipBtn.obj = weaponInfo;
			equipBtn.onClick += OnEquipClick;
		}	
	}
	
	/// <summary>
	/// Opens the weapon detail state with the clicked weapon; a null obj does nothing.
	/// </summary>
	public void OnUpgradeClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			SingletonScript<ShooterUIManager>.Instance.Next("STATE_WEAPON", weaponInfo);
		}
	}

	/// <summary>
	/// Slot choice: a weapon of the same type as the weapon in slot 1 replaces slot 1, and any
	/// other type goes into slot 2.
	/// </summary>
	public void OnEquipClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
			if (weaponInfo.type == weapon.type) {
				Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
			} else {
				Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
			}
			Reset();
		}
	}
	
	public void OnBuyClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			// Asks ShooterData to buy one unit, and the delegate runs only on a successful
			// purchase.
			ShooterData.Instance.BuyItemInfo(weaponInfo.ID, 1, 
				delegate(ItemInfo itemInfo) {
					// Same slot rule as OnEquipClick, so a newly bought weapon is equipped at
					// once.
					Singleton<GameContext>.Instance.tutorials_upgrade = true;
					
					WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
					if (weaponInfo.type == weapon.type) {
						Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
					} else {
						Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
					}
					
					SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup");
					Singleton<FlurryLogger>.Instance.Weapon_Purchase(weaponInfo.ID, 
						Singleton<GameContext>.Instance.st_install_day,
						Singleton<GameContext>.Instance.st_mission_max,
						itemInfo.ID
						);
					
					// The rebuild is delayed by 0.2 seconds through Handler instead of running
					// inside the purchase callback.
					SingletonScript<Handler>.Instance.HandleDelay(
						delegate (Handler.Message m) {
							Reset();		
						}
					, 0.2f);
				}
			);
		}
	}
	
	public void OnSpecialClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			if (weaponInfo.isSpecialSale) {
				ShooterData.Instance.BuySpecial(weaponInfo, 
					delegate (WeaponInfo itemInfo) {
						Singleton<GameContext>.Instance.tutorials_upgrade = true;
						
						WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
						if (weaponInfo.type == weapon.type) {
							Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
						} else {
							Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
						}
						
						SpecialSaleAdapter adapter = GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter");
						// The remaining time is read before the sale is removed, and its Hours
						// value is what the purchase log reports.
						TimeSpan timeSpan = adapter.item.time - DateTime.UtcNow;
						SingletonScript<WeaponAssembler>.Instance.RemoveSpecialSale(adapter.item);
						
						Reset();
						
						Singleton<FlurryLogger>.Instance.LimitedOffer_Purchase(weaponInfo.special_price, 
							timeSpan.Hours,
							weaponInfo.ID
							);
					}
				);
			}
			// This delayed rebuild is scheduled whether or not the weapon is on sale, and whatever
			// the purchase result.
			SingletonScript<Handler>.Instance.HandleDelay(
			delegate (Handler.Message m) {
				Reset();		
			}
			, 0.2f);
		}
	}
	
	/// <summary>
	/// A static cache, so the close action is built once and shared by every instance and every
	/// dialog.
	/// </summary>
	private static System.Action closeDialog;
	public void OnUnlockClick(GameObject go, object obj) {
		if (obj != null) {
			WeaponInfo weaponInfo = (WeaponInfo) obj;
			
			ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(weaponInfo.limit_price_type);
			// Opens a confirmation dialog whose confirm action pays to unlock early and whose
			// cancel action only closes the dialog.
			SingletonScript<ShooterUIManager>.Instance.Next("STATE_UNLOCK", new object[] {
				new TipsDialog.Message(string.Empty, 
				"EARLY UNLOCK", string.Format("Unlock at player [00ff00]LEVEL {0}[-], or get it immediately with {1}[00ff00]{2}[-].", 
				weaponInfo.limit_level, ShooterData.Instance.GetEmotionStr(priceInfo.icon), weaponInfo.limit_price_count), 
				weaponInfo.limit_price_count.ToString(), priceInfo.icon, 
				new System.Action(() => {
					// The success callback and the second callback do the same work: play the
					// unlock sound, equip the weapon by the slot rule, and close the dialog.
					ShooterData.Instance.UnlockWeaponInfo(weaponInfo, 
						new System.Action<ItemInfo>(itemInfo => {
							SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_unlock");
							
							WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
							if (weaponInfo.type == weapon.type) {
								Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
							} else {
								Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
							}
							
							SingletonScript<ShooterUIManager>.Instance.Last();
						}), 
						delegate(ItemInfo itemInfo) {
							SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_unlock");
							
							WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo(Singleton<GameContext>.Instance.player_weapon1);
							if (weaponInfo.type == weapon.type) {
								Singleton<GameContext>.Instance.player_weapon1 = weaponInfo.ID;
							} else {
								Singleton<GameContext>.Instance.player_weapon2 = weaponInfo.ID;
							}
							
							SingletonScript<ShooterUIManager>.Instance.Last();
						}
					);
					// Runs as soon as UnlockWeaponInfo returns, whichever callback fires.
					Reset();
				}), 
				closeDialog ?? (closeDialog = () => {
					SingletonScript<ShooterUIManager>.Instance.Last();
				}),
				false
			)});
		}
	}
}
