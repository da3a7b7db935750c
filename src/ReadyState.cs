/*
 * Mission-ready screen state. Reset refreshes the counters and weapon adapters, then for
 * non-tutorial missions may redirect into one follow-up screen: a lose guide after an odd-numbered
 * failure, a special sale for a tried but unowned weapon, or a new-weapon unlock tip. Each
 * redirect sets IsAvailable and returns early, which also skips the start-button arrow at the end.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Excel;

public class ReadyState : AbsShooterMainCoroutineUIState {
	
	public override void Reset(AbsUIState fromState, params object[] messages) {
		if (SysInfoManager.IsSysLevelHigh && Application.loadedLevelName.Equals("ShooterMain")) {
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCountReady").Reset();
		}
		
		GameObject go = GameObjectPool.Instance.Find("_UI");
		WeaponAdapter[] weaponAdapters = go.GetComponents<WeaponAdapter>();
		for (int i = 0; i < weaponAdapters.Length; i++) {
			weaponAdapters[i].Reset();
		}
		
		GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
		
		PlayingSceneParam ps = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
		MainSceneParam mainP = ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain");
		
		// lastMissionInfo, looked up from the current mission ID, is checked against
		// MissionInfo_01 to rule that case out of lose guides.
		MissionInfo lastMissionInfo = ShooterData.Instance.GetLastMissionInfo(ps.missionInfo.ID);
		if (ps.missionInfo.type != MissionType.Tutorial) {
			WeaponInfo triedInfo = ShooterData.Instance.GetTriedWeaponInfo(ps.missionInfo);
			// A lose guide needs tmp_failed_showed and og_win false, the main scene opened on
			// STATE_READY, and an odd failure count: tmp_failed 1 or 3 gives (n - 1) % 2 == 0,
			// while 2 or 4 does not.
			if (!Singleton<GameContext>.Instance.tmp_failed_showed && !Singleton<GameContext>.Instance.og_win &&
					mainP.uiStateName == "STATE_READY" &&
					!lastMissionInfo.ID.Equals("MissionInfo_01") &&
					Singleton<GameContext>.Instance.tmp_failed > 0 &&
					(Singleton<GameContext>.Instance.tmp_failed - 1) % 2 == 0) {
				
				Singleton<GameContext>.Instance.tmp_failed_showed = true;
				// About half the time a weapon offer is tried first; if none applies, or on the
				// other half, the code falls through to the support-item offer.
				if (UnityEngine.Random.value < 0.5f) {
					WeaponInfo info = ShooterData.Instance.GetNotOwnedWeapon();
					WeaponInfo w1 = ShooterData.Instance.Weapon1();
					WeaponInfo w2 = ShooterData.Instance.Weapon2();
					// An unowned weapon is offered only if it shares an equipped slot's type and
					// its starting power beats that slot's current power; otherwise weapon 1, then
					// weapon 2, gets an upgrade offer if it can be upgraded.
					if (info != null && ((info.type == w1.type && info.power_init > w1.power) ||
							(info.type == w2.type && info.power_init > w2.power))) {
							
							IsAvailable = true;
							ChangeState("STATE_LOSE_GUIDE1", new object[] {
								new TipsDialog.Message(info.icon_id, "Try Advanced Weapons",
									"Failed? Never mind!\nAdvanced weapons sale in shop!",
									"OK", "", delegate () {
										// Both buttons first pop the guide with Last, and OK then
										// opens the weapon screen for the offered weapon.
										SingletonScript<ShooterUIManager>.Instance.Last();
										ChangeState("STATE_WEAPON", new object[] {info});
									}, delegate () {
										SingletonScript<ShooterUIManager>.Instance.Last();
								}, false)});
							return;
					} else if (w1.IsUpdatable()) {
						IsAvailable = true;
						ChangeState("STATE_LOSE_GUIDE1", new object[] {
							new TipsDialog.Message(w1.icon_id, "Immediately Upgrade",
								"Failed? Never mind!\nTry upgrade your weapons!",
								"OK", "", delegate () {
									SingletonScript<ShooterUIManager>.Instance.Last();
									ChangeState("STATE_WEAPON", new object[] {w1});
								}, delegate () {
									SingletonScript<ShooterUIManager>.Instance.Last();
							}, false)});
						return;
					} else if (w2.IsUpdatable()) {
						IsAvailable = true;
						ChangeState("STATE_LOSE_GUIDE1", new object[] {
							new TipsDialog.Message(w2.icon_id, "Immediately Upgrade",
								"Failed? Never mind!\nTry upgrade your weapons!",
								"OK", "", delegate () {
									SingletonScript<ShooterUIManager>.Instance.Last();
									ChangeState("STATE_WEAPON", new object[] {w2});
								}, delegate () {
									SingletonScript<ShooterUIManager>.Instance.Last();
							}, false)});
						return;
					}
				}
				
				// Support equipment
				SkillInfo support = ShooterData.Instance.RandomBuySkill();
				// Unity's integer Range excludes the maximum, so count is 1, 2 or 3; with count 3
				// and price_count 20, the button shows 60.
				int count = UnityEngine.Random.Range(1, 4);
				ItemInfo itemInfo = ShooterData.Instance.GetItemInfo(support.ID);
				ItemInfo costItemInfo = ShooterData.Instance.GetCostItemInfo(support.ID);
				IsAvailable = true;
				GameObjectPool.Instance.FindComponent<UILabel>("loseguide_dialog_txt03").text = "X" + count;
				ChangeState("STATE_LOSE_GUIDE", new object[] {
					new TipsDialog.Message(support.icon, "Emergency Support", string.Format("Failed? Never mind!\nTry to use {0} take revenge!", support.name.Split(' ')[0]),
						"" + count * itemInfo.price_count, costItemInfo.icon, delegate () {
							// Buy
							ShooterData.Instance.BuyItemInfo(itemInfo, count, delegate(ItemInfo info) {
								// Counting the purchase and closing the guide both wait for
								// BuyItemInfo's callback.
								Singleton<GameContext>.Instance.st_support_purchased += count;
								SingletonScript<ShooterUIManager>.Instance.Last();
							});
					}, delegate () {
						SingletonScript<ShooterUIManager>.Instance.Last();
					}, false)});
				return;
				
			} else if (triedInfo != null && !triedInfo.isOwned) {
				// Reached when no lose guide is due: the weapon tried in this mission, if not
				// owned, is registered as a special sale and handed to the SpecialSaleAdapter.
				IsAvailable = true;
				GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").item = SingletonScript<WeaponAssembler>.Instance.AddSpecialSale(triedInfo);
				ChangeState("STATE_SPECIALSALE", new object[] { triedInfo });
				return;
			} else {
				// A newly unlocked weapon that beats an equipped weapon of the same type is
				// announced. Its isNewUnlock flag is cleared and written back with Update before
				// the tip opens.
				WeaponInfo info = ShooterData.Instance.GetNewUnlock();
				WeaponInfo w1 = ShooterData.Instance.Weapon1();
				WeaponInfo w2 = ShooterData.Instance.Weapon2();
				if (info != null && ((info.type == w1.type && info.power_init > w1.power) ||
						(info.type == w2.type && info.power_init > w2.power))) {
					
					IsAvailable = true;
					info.isNewUnlock = false;
					info.limit_unlocked = true;
					ShooterData.Instance.Update(info);
					ChangeState("STATE_TIPS", new object[] {
						new TipsDialog.Message("", "UNLOCK NEW WEAPON", "New Arrival!", "CHECK", info.icon_id, delegate () {
							BackState();
							ChangeState("STATE_WEAPON", new object[] {info});
						}, delegate () {BackState();}, false)}
					);
					return;
				}
			}
		}
		
		// The start-button arrow is shown once, when the mission tutorial flag is set and
		// tutorials_start is not yet.
		if (Singleton<GameContext>.Instance.tutorials_mission && !Singleton<GameContext>.Instance.tutorials_start) {
			Singleton<GameContext>.Instance.tutorials_start = true;
			SingletonScript<UIGuider>.Instance.ShowArrowDuplicate("ready_01_start01", UIGuider.ArrowDirection.TopLeft);
		}
	}
	
	/// <summary>
	/// Returning to this screen refreshes the ready adapter and the collection counter before the
	/// base Suppress runs.
	/// </summary>
	public override IEnumerator Suppress(AbsUIState state, params object[] messages) {
		GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
		
		if (SysInfoManager.IsSysLevelHigh && Application.loadedLevelName.Equals("ShooterMain")) {
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCountReady").Reset();
		}
		
		IEnumerator coroutine = base.Suppress(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override string Key() {
		return "STATE_READY";
	}
	
	public override string GoName() {
		return "ready_01panel";
	}
	
	public override AbsUIState LastState {
		get {
			// Reached from nothing or from a loading state, back leads to level select; otherwise
			// it leads to the recorded previous state.
			if (base.LastState == null || base.LastState.Key() == "STATE_LOADING" 
				|| base.LastState.Key() == "STATE_LOADING_MISSION") {
				if (Key() != "STATE_MAIN") {
					return SingletonScript<ShooterUIManager>.Instance.Get("STATE_LEVEL");
				}
			}
			return base.LastState;
		}
	}
}
