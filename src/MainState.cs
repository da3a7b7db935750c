/*
 * Main menu state. Usurp and Suppress both reset the weapon adapters on the UI root, zero the
 * player's rotation, and refresh the collection counter on high-spec devices in the ShooterMain
 * scene. They then run or bypass the base transition, may schedule a delayed daily-bonus check,
 * reset the special-sale timer and may show the quest arrow. Usurp also requests ads while tmp_ad
 * is false, and backing out always leads to the quit dialog.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Excel;

public class MainState : AbsShooterMainCoroutineUIState {
	public MainState() {}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		
		// Every WeaponAdapter component on the _UI object is reset, not just the first one.
		GameObject go = GameObjectPool.Instance.Find("_UI");
		WeaponAdapter[] weaponAdapters = go.GetComponents<WeaponAdapter>();
		for (int i = 0; i < weaponAdapters.Length; i++) {
			weaponAdapters[i].Reset();
		}
		
		if (SysInfoManager.IsSysLevelHigh && Application.loadedLevelName.Equals("ShooterMain")) {
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCount").Reset();
		}
		
		GameObjectPool.Instance.Find("player").transform.localEulerAngles = Vector3.zero;
		
		// With no previous state, the base transition is skipped: the panel is just activated and
		// one frame is yielded.
		if (state != null) {
			IEnumerator coroutine = base.Usurp(state, messages);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		} else {
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			yield return null;
		}
		
		// The check is scheduled when the upgrade and mission tutorials are both set, or whenever
		// tutorials_all is false.
		if ((Singleton<GameContext>.Instance.tutorials_upgrade && Singleton<GameContext>.Instance.tutorials_mission) || !Singleton<GameContext>.Instance.tutorials_all) {
			SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message obj) {
				if (ShooterDailyBonus.Instance.IsAvailable()) {
					ShooterDailyBonus b = ShooterDailyBonus.Instance;
				}
			}, 0.03f);
		}
		
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
		
		// The flag is set before the call, so later entries skip the ad request while tmp_ad stays
		// true.
		if (!Singleton<GameContext>.Instance.tmp_ad) {
			Singleton<GameContext>.Instance.tmp_ad = true;
			Platform.ShowAds();
		}
		
		GuideQuest();
	}
	
	private void GuideQuest() {
		// setting_quest is cleared before the arrow is shown, so the quest arrow appears at most
		// once for each time that flag is set.
		if (SysInfoManager.IsSysLevelHigh && Singleton<GameContext>.Instance.tutorials_mission && Singleton<GameContext>.Instance.setting_quest) {
			Singleton<GameContext>.Instance.setting_quest = false;
			SingletonScript<UIGuider>.Instance.ShowArrowDuplicate("mainmenu_01_quest01", UIGuider.ArrowDirection.TopLeft);
		}
	}
	
	public override IEnumerator Suppress(AbsUIState state, params object[] messages) {
		
		GameObject go = GameObjectPool.Instance.Find("_UI");
		WeaponAdapter[] weaponAdapters = go.GetComponents<WeaponAdapter>();
		for (int i = 0; i < weaponAdapters.Length; i++) {
			weaponAdapters[i].Reset();
		}
		
		GameObjectPool.Instance.Find("player").transform.localEulerAngles = Vector3.zero;
		
		if (SysInfoManager.IsSysLevelHigh && Application.loadedLevelName.Equals("ShooterMain")) {
			GameObjectPool.Instance.FindComponent<CollectionCount>("CollectionCount").Reset();
		}
		
		// Coming back from the network state skips the base Suppress: the panel is reactivated and
		// Reset is called directly. state must not be null here, because Key() is called on it.
		if (!"STATE_NET".Equals(state.Key())) {
			IEnumerator coroutine = base.Suppress(state, messages);
			while (coroutine.MoveNext()) {
				yield return coroutine.Current;
			}
		} else {
			GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
			Reset(state, messages);
		}
		
		if ((Singleton<GameContext>.Instance.tutorials_upgrade && Singleton<GameContext>.Instance.tutorials_mission) || !Singleton<GameContext>.Instance.tutorials_all) {
			SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message obj) {
				if (ShooterDailyBonus.Instance.IsAvailable()) {
					ShooterDailyBonus b = ShooterDailyBonus.Instance;
				}
			}, 0.05f);
		}
		
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
		
		GuideQuest();
	}
	
	public override void Reset(AbsUIState fromState, params object[] messages) {
		GameObjectPool.Instance.FindComponent<SpecialSaleTime>("SpecialSaleTime").Reset();
	}
	
	public override string Key() {
		return "STATE_MAIN";
	}
	
	public override string GoName() {
		return "mainmenu_01panel";
	}
	
	public override AbsUIState LastState {
		get {
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_QUIT");
		}
	}
}
