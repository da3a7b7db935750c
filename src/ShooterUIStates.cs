/*
 * Defines the UI states that the shooter's UI manager switches between. Each state names its panel
 * object through GoName and its identity through Key. Most states override the Usurp, Suppress or
 * Usurped coroutines and wrap the base class coroutine, doing their own setup before or after
 * draining it. Dialog states take their content from the messages array passed on entry,
 * dispatched by type through ShooterMessageHelper, and several keep that array so a later Suppress
 * can redraw the same content. Scene objects are reached by name through GameObjectPool, so every
 * literal name here must match an object in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;

/// <summary>
/// Shop panel with four tabs. Reset refreshes the shop and chest adapters, then opens the Assaults
/// tab on high-level systems and the Chests tab otherwise.
/// </summary>
public class ShopState : AbsShooterPanelCoroutineUIState
{
	/// <summary>
	/// Assaults and Snipers are prepared and switched only when SysInfoManager.IsSysLevelHigh is
	/// true; Chests and Packages are switched on every system level.
	/// </summary>
	public enum ShopTab{
		Assaults,
		Snipers,
		Chests,
		Packages,
	}

	/// <summary>
	/// Sprite names for tab buttons: a selected tab rests on sPressed and shows sNormal while
	/// pressed, and an unselected tab does the reverse.
	/// </summary>
	private const string sNormal = "btn_01";
	private const string sPressed = "btn_01P";

	/// <summary>
	/// Selects one tab. On high-level systems it first fills the weapon adapters if they are empty,
	/// updates both weapon tabs, and resets the chosen weapon adapter now and again after 0.2
	/// seconds. On other systems the weapon tab widgets are not touched at all.
	/// </summary>
	public static void ShowChest(ShopTab shopTab){
		if (SysInfoManager.IsSysLevelHigh)
		{
			ShopWeaponAdapter shopAssaultAdapter = GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter");
			ShopWeaponAdapter shopSniperAdapter = GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter");
			// The list is filled only while the adapter is empty, so switching tabs again does not
			// append duplicates. Entries at even indexes come first, then the odd ones: five infos
			// at indexes 0 to 4 end up ordered 0, 2, 4, 1, 3.
			if(shopAssaultAdapter.GetItemCount() <= 0){
				shopAssaultAdapter.Items = new List<WeaponInfo>();
				List<WeaponInfo> temp = ShooterData.Instance.GetWeaponInfos(1);
				for (int i = 0; i < temp.Count; i += 2){
					shopAssaultAdapter.Items.Add(temp[i]);
				}
				for (int i = 1; i < temp.Count; i += 2){
					shopAssaultAdapter.Items.Add(temp[i]);
				}
			}
			// Same even-then-odd reordering for the sniper list, filled only once while the
			// adapter is empty.
			if(shopSniperAdapter.GetItemCount() <= 0){
				shopSniperAdapter.Items = new List<WeaponInfo>();
				List<WeaponInfo> temp = ShooterData.Instance.GetWeaponInfos((int)ShooterConst.WeaponType.SniperGun);
				for (int i = 0; i < temp.Count; i += 2){
					shopSniperAdapter.Items.Add(temp[i]);
				}
				for (int i = 1; i < temp.Count; i += 2){
					shopSniperAdapter.Items.Add(temp[i]);
				}
			}
			// Each SetTab call passes true only for the requested tab, so every other tab's scroll
			// is hidden and its button is drawn as unselected.
			SetTab(shopTab == ShopTab.Assaults, "special_01_btnassualt", "special_01_labelassualt", "special_01_scroll03" );
			SetTab(shopTab == ShopTab.Snipers, "special_01_btnsniper", "special_01_labelsniper", "special_01_scroll04" );
			
			// Only the weapon tabs have an adapter reset here; Chests and Packages fall through
			// the switch without one.
			switch(shopTab)
			{
				case ShopTab.Assaults:
				GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter").Reset();
				break;
				case ShopTab.Snipers:
				GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter").Reset();
				break;
			}
			// The lambda captures shopTab, so the delayed reset targets the tab requested by this
			// call even if another tab is chosen within the 0.2 seconds.
			Jalrinor.Cs.SingletonScript<Handler>.Instance.HandleDelay((Handler.Message _) => {
					switch(shopTab)
					{
						case ShopTab.Assaults:
						GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter").Reset();
						break;
						case ShopTab.Snipers:
						GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopSniperAdapter").Reset();
						break;
					}
			}, 0.2f);
		}
		SetTab(shopTab == ShopTab.Chests, "special_01_btnchest", "special_01_labelchest", "special_01_scroll02" );
		SetTab(shopTab == ShopTab.Packages, "special_01_btnshop", "special_01_labelshop", "special_01_scroll01" );
	}
	
	/// <summary>
	/// Shows or hides the scroll object together with all its children. It also swaps every
	/// per-state sprite of the button and sets the UISprite's current sprite directly. A selected
	/// label is white and an unselected one gray.
	/// </summary>
	public static void SetTab(bool show, string btnName, string labelName, string scrollName){
		GameObjectPool.Instance.Find(scrollName).SetActiveRecursively(show);
		UIImageButton tmpBtn = GameObjectPool.Instance.FindComponent<UIImageButton>(btnName);
		UILabel tmpLabel = GameObjectPool.Instance.FindComponent<UILabel>(labelName);
		if(show){
			tmpBtn.normalSprite = sPressed;
			tmpBtn.hoverSprite = sPressed;
			tmpBtn.pressedSprite = sNormal;
			tmpBtn.disabledSprite = sPressed;
			tmpBtn.GetComponent<UISprite>().spriteName = sPressed;
			tmpLabel.color = Color.white;

		}else{
			tmpBtn.normalSprite = sNormal;
			tmpBtn.hoverSprite = sNormal;
			tmpBtn.pressedSprite = sPressed;
			tmpBtn.disabledSprite = sNormal;
			tmpBtn.GetComponent<UISprite>().spriteName = sNormal;
			tmpLabel.color = Color.gray;
		}
		
	}

	/// <summary>
	/// Both adapters are refreshed on every entry, before ShowChest picks the opening tab.
	/// </summary>
	public override void  Reset (AbsUIState fromState, params object[] messages)
	{
		GameObjectPool.Instance.FindComponent<ShopAdapter>("ShopAdapter").Reset();
		GameObjectPool.Instance.FindComponent<ChestAdapter>("ChestAdapter").Reset();
				
		if (SysInfoManager.IsSysLevelHigh){
			ShowChest(ShopTab.Assaults);
			
		}else{
			ShowChest(ShopTab.Chests);
		}
	}

	

	public override string GoName()
	{
		return "special_01panel";
	}

	public override string Key(){
		return "STATE_SHOP";
	}

	/// <summary>
	/// Back-navigation target. If no state is recorded, or the previous state is STATE_LOADING or
	/// STATE_LOADING_MISSION, it returns the main state, so going back never lands on a loading
	/// screen. The setter stores the value unchanged.
	/// </summary>
	public override AbsUIState LastState {
		get {
			if( base.LastState == null || 
		   	( (base.LastState.Key()).Equals( "STATE_LOADING" ) || 
		   	(  (base.LastState.Key()).Equals( "STATE_LOADING_MISSION" )  )  ) ){
			return Jalrinor.Cs.SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
		} else{
			return base.LastState;
			}
		}
		set {
			base.LastState = value;
		}
	}

}

/// <summary>
/// Card collection dialog. Its entry resets the collection adapter, and its exit and suppress steps
/// are skipped when a reward dialog is involved.
/// </summary>
public class CardState : AbsShooterDialogCoroutineUIState
{
	public CardState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	/// <summary>
	/// The base entry coroutine is drained step by step and re-yielded, so the collection adapter
	/// is reset only after the base entry has fully finished.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		GameObjectPool.Instance.FindComponent<CollectionAdapter>("_UI").Reset();

	}
	
	
	public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // When the other state is a RewardDialogState, the base Usurped is not run at all, so the
        // card panel gets none of its exit handling under a reward dialog.
        if(!(state is RewardDialogState))
	    {
        	IEnumerator coroutine = base.Usurped(state, messages);
		
			while(coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}
	}

	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
    {
        // Same rule as Usurped: the base Suppress is skipped when the suppressing state is a
        // RewardDialogState.
        if(!(state is RewardDialogState))
        {
        	IEnumerator coroutine = base.Suppress(state, messages);
	    	while(coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}
	}
	
	public override string GoName()
	{
		return "card_01panel";
	}

	public override string Key(){
		return "STATE_CARD";
	}
}

/// <summary>
/// Slyder panel. Entry hides the slyder_black object, and the state is reported unavailable while
/// the slyder is still running.
/// </summary>
public class SlyderState : AbsShooterPanelCoroutineUIState{
	
	
	public SlyderState(){
	}
	
	public override void Reset(AbsUIState fromState, params object[] messages)
	{
		GameObjectPool.Instance.Find("slyder_black").SetActiveRecursively(false);
	}
		
	
	public override string GoName()
	{
		return "slyder_01panel";
	}

	public override string Key(){
		return "STATE_SLYDER";
	}
	
	/// <summary>
	/// Returns false while the SlyderAdapter reports isRunning, whatever the base flag says. The
	/// setter writes only the base flag, so reading true right after setting true is not
	/// guaranteed.
	/// </summary>
	public override bool IsAvailable {
		
		get {
			return base.IsAvailable &&  !GameObjectPool.Instance.FindComponent<SlyderAdapter>("UISlyder").isRunning;
		}
		
		set {
			base.IsAvailable = value;
		}
	}
}

/// <summary>
/// Shares shop_01panel with GoldState. The two differ only in the video key, the adapter that is
/// reset, and the open event that is logged.
/// </summary>
public class CashState : AbsShooterDialogCoroutineUIState
{
	public CashState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	/// <summary>
	/// After the base entry, the shared video button is keyed to bucks. The bucks list is then
	/// refreshed and the open event is logged with the Key of the state passed in.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		
		UIVideoAdapter videoAdapter = GameObjectPool.Instance.FindComponent<UIVideoAdapter>("shop_video_btn");
		videoAdapter.key = "bucks";
		videoAdapter.OnVideoAds(ShooterVideoAds.Instance);
		
		GameObjectPool.Instance.FindComponent<BucksAdapter>("_UI").Reset();
		Singleton<FlurryLogger>.Instance.Bucks_Open(state.Key());
	}
	
	/// <summary>
	/// The same object as GoldState, so what the panel shows depends on which adapter the most
	/// recent Usurp reset.
	/// </summary>
	public override string GoName()
	{
		return "shop_01panel";
	}

	public override string Key(){
		return "STATE_CASH";
	}
}

public class GoldState : AbsShooterDialogCoroutineUIState
{
	public GoldState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	/// <summary>
	/// Mirrors CashState but keys the shared video button to coins and refreshes the golds list.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		
		UIVideoAdapter videoAdapter = GameObjectPool.Instance.FindComponent<UIVideoAdapter>("shop_video_btn");
		videoAdapter.key = "coins";
		videoAdapter.OnVideoAds(ShooterVideoAds.Instance);
		
		GameObjectPool.Instance.FindComponent<GoldsAdapter>("_UI").Reset();
		Singleton<FlurryLogger>.Instance.Golds_Open(state.Key());
	}
	
	public override string GoName()
	{
		return "shop_01panel";
	}

	public override string Key(){
		return "STATE_GOLD";
	}
}

public class SettingState : AbsShooterDialogCoroutineUIState
{
	public SettingState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override string GoName()
	{
		return "setting_01panel";
	}

	public override string Key(){
		return "STATE_SETTING";
	}
}

public class DailyChallengeState : AbsShooterDialogCoroutineUIState
{
	
	public DailyChallengeState()
	{
		
	}
	
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	/// <summary>
	/// Unlike most dialogs here, this one resets its adapter before the base entry coroutine runs,
	/// not after it.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.FindComponent<DailyChallengeAdapter>("_UI").Reset();
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	public override string GoName()
	{
		return "dailychanllenge_01panel";
	}
	
	public override string Key(){
		return "STATE_DAILYCHALLENGE";
	}
}

public class DailyRewardState : AbsShooterDialogCoroutineUIState
{
		
		

	public DailyRewardState()
	{
		

	}
	
	/// <summary>
	/// After the base entry, it refreshes the rewards and logs the open event with the currently
	/// available day. When the network check fails it shows a toast, but the panel stays open.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		
		GameObjectPool.Instance.FindComponent<DailyRewardAdapter>("_UI").Reset();
		Singleton<FlurryLogger>.Instance.DailyBonus_Open(ShooterDailyBonus.Instance.GetAvailableDay());
		
		// The network check runs after the panel is already shown, so the toast appears on top of
		// the open panel.
		if(!Platform.IsNetworkOk())
		{
			SingletonScript<UIToaster>.Instance.Toast("Check your network");
		}
	}
	
	public override bool IsShowFeatureView()
	{
		return false;
	}

	public override string GoName()
	{
		return "dailyreward_01panel";
	}

	public override string Key(){
		return "STATE_DAILYREWARD";
	}
}

public class AchievementState : AbsShooterDialogCoroutineUIState
{
	public AchievementState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override string GoName()
	{
		return "achievenment_01panel";
	}

	public override string Key(){
		return "STATE_ACHIEVEMENT";
	}

	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		GameObjectPool.Instance.FindComponent<AchievementAdapter>("_UI").Reset();
	}	
}

public class EnergyState : AbsShooterDialogCoroutineUIState
{
		
		
	public EnergyState()
	{
		

	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}

	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	public override string GoName()
	{
		return "energy_01panel";
	}

	public override string Key(){
		return "STATE_ENERGY";
	}
}



/// <summary>
/// Uses the same energy_01panel object as EnergyState under its own key. It declares no
/// constructor, so the default one applies.
/// </summary>
public class VideoRewardState : AbsShooterDialogCoroutineUIState
{



	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}

	public override string GoName()
	{
		return "energy_01panel";
	}
	
	public override string Key(){
		return "STATE_VIDEOREWARD";
	}
}

public class TipsDialogState : AbsShooterDialogCoroutineUIState
{
	public TipsDialogState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	/// <summary>
	/// Fills the tips dialog from a TipsDialog.Message found in messages before the base entry
	/// runs, so the content is in place while the panel appears.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("TipsDialog").Show(message));

		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "tips_dialogpanel";
	}

	public override string Key(){
		return "STATE_TIPS";
	}
}

public class ChoiceDialogState : AbsShooterDialogCoroutineUIState
{
	public ChoiceDialogState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	/// <summary>
	/// Same pattern as TipsDialogState, but it dispatches a ChoiceDialog.Message to the
	/// ChoiceDialog object.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(messages).Case<ChoiceDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<ChoiceDialog>("ChoiceDialog").Show(message));
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "choice_dialogpanel";
	}

	public override string Key(){
		return "STATE_CHOICE";
	}
}

public class UnlockDialogState : AbsShooterDialogCoroutineUIState
{
	public UnlockDialogState()
	{
	}
	
	/// <summary>
	/// Holds the messages from the last Usurp so Suppress can redraw the same content. It is null
	/// if Suppress runs before any Usurp.
	/// </summary>
	object[] msgs;
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		msgs = messages;
		
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("UnlockDialog").Show(message));

		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	/// <summary>
	/// Ignores its own messages argument. It redraws the unlock dialog from msgs and passes msgs to
	/// the base Suppress.
	/// </summary>
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(msgs).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("UnlockDialog").Show(message));

		IEnumerator coroutine = base.Suppress(state, msgs);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "unlock_dialogpanel";
	}

	public override string Key(){
		return "STATE_UNLOCK";
	}
}

public class SkillTipsDialogState : AbsShooterDialogCoroutineUIState
{
	
	public SkillTipsDialogState()
	{
		
	}

	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("SkillTipsDialog").Show(message));
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	public override string GoName()
	{
		return "skilltips_dialogpanel";
	}
	
	public override string Key(){
		return "STATE_SKILLTIPS";
	}
}

/// <summary>
/// Reward dialog that runs its own pop-in instead of calling the base Usurp.
/// </summary>
public class RewardDialogState : AbsShooterDialogCoroutineUIState
{
	public RewardDialogState()
	{
	}

	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	/// <summary>
	/// Never calls the base Usurp. It centers and activates the panel, scales it from 0.3 to 1 over
	/// 0.3 seconds with a sound, and waits those 0.3 seconds. It then optionally shows the feature
	/// view and starts a particle task on the reward image.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("RewardDialog").Show(message));
		
		UIAnchor anchor = GameObjectPool.Instance.FindComponent<UIAnchor>(GoName());
		// The anchor offset is set to 0.5 on both axes before the panel is activated and tweened.
		anchor.relativeOffset = new Vector2(0.5f, 0.5f);
		
		GameObjectPool.Instance.Find(GoName()).SetActiveRecursively(true);
		
		TweenScale taCenter = GameObjectPool.Instance.FindComponent<TweenScale>(GoName());
		
		UIHelper.Begin(taCenter, new Vector3(0.3f, 0.3f, 1), new Vector3(1, 1, 1), 0.3f, UITweener.Style.Once, null);

		SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_menu_popin", false);
		
		yield return new WaitForSeconds(0.3f);
		
		// The feature view is shown only when the state underneath is not a dialog state and this
		// state's IsShowFeatureView is true.
		if(!(state is AbsShooterDialogCoroutineUIState) &&  IsShowFeatureView())
		{
			Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
		}
		
		// Submitted only after the 0.3 second wait, so the particles start once the scale tween
		// has had time to finish.
		Singleton<TaskManager>.Instance.Submit(new UIParticleTask("reward_dialog_image01", "UIHalo103Loader", 1));
	}
	
	public override string GoName()
	{
		return "reward_dialogpanel";
	}

	public override string Key(){
		return "STATE_REWARD";
	}
}

public class HardDialogState : AbsShooterDialogCoroutineUIState
{
	public HardDialogState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}
	
	/// <summary>
	/// Same as ChoiceDialogState but targets the HardDialog object, with a scale show type.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(messages).Case<ChoiceDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<ChoiceDialog>("HardDialog").Show(message));
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "hard_dialogpanel";
	}

	public override string Key(){
		return "STATE_HARD";
	}
}

public class NeedUpgradeDialogState : AbsShooterDialogCoroutineUIState
{
	public NeedUpgradeDialogState()
	{
	}
	
	/// <summary>
	/// Kept from Usurp so Suppress redraws the same upgrade message. It is null before the first
	/// Usurp.
	/// </summary>
	object[] msgs;
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Immediately;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		msgs = messages;
			
		ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>((message) =>
			GameObjectPool.Instance.FindComponent<TipsDialog>("NeedUpgradeDialog").Show(message));
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}
	
	/// <summary>
	/// Like UnlockDialogState, it redraws from the stored msgs and hands them, not its own
	/// argument, to the base Suppress.
	/// </summary>
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{
		ShooterMessageHelper.OnType(msgs).Case<TipsDialog.Message>((message) =>
						GameObjectPool.Instance.FindComponent<TipsDialog>("NeedUpgradeDialog").Show(message));

		IEnumerator coroutine = base.Suppress(state, msgs);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "needupgrade_dialogpanel";
	}

	public override string Key(){
		return "STATE_NEEDUPGRADE";
	}
}

public class SpecialSaleState : AbsShooterDialogCoroutineUIState
{
	public SpecialSaleState()
	{
	}
	
	object[] msgs;

	
	public override bool IsShowFeatureView()
	{
		return false;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}
	

	
	/// <summary>
	/// messages[0] must be a WeaponInfo: the cast throws on any other type, and an empty array
	/// throws on the index.
	/// </summary>
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		msgs = messages;
		
		GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").Show((WeaponInfo)messages[0]);
		
		IEnumerator coroutine = base.Usurp(state, msgs);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
		
		// Flurry --------------------------
		if(GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").item != null)
		{
			// Logs the whole hours left until the item's time, measured against UtcNow. The cast
			// truncates toward zero, so 5.9 hours logs 5 and a time already past gives a negative
			// value.
			TimeSpan ts = GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").item.time - DateTime.UtcNow;
			Singleton<FlurryLogger>.Instance.LimitedOffer_Open((int)ts.TotalHours);	
		}
	}
	
	/// <summary>
	/// Shows the stored msgs[0] again, not the messages passed in, and forwards msgs to the base
	/// Suppress.
	/// </summary>
	public override IEnumerator Suppress(AbsUIState state, params object[] messages)
	{

		GameObjectPool.Instance.FindComponent<SpecialSaleAdapter>("SpecialSaleAdapter").Show((WeaponInfo)msgs[0]);

		IEnumerator coroutine = base.Suppress(state, msgs);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "specialsale_01panel";
	}

	public override string Key(){
		return "STATE_SPECIALSALE";
	}
}

public class TryState : AbsShooterDialogCoroutineUIState
{
	public TryState()
	{
	}
	
	public override bool IsShowFeatureView()
	{
		return true;
	}
	
	public override ShowType GetShowType()
	{
		return ShowType.Scale;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages)
	{
		
		// As with the special sale, messages[0] must be a WeaponInfo, and it is shown before the
		// base entry runs.
		GameObjectPool.Instance.FindComponent<TryAdapter>("TryAdapter").Show((WeaponInfo)messages[0]);
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while(coroutine.MoveNext())
		{
			yield return coroutine.Current;
		}
	}

	public override string GoName()
	{
		return "try_01panel";
	}

	public override string Key(){
		return "STATE_TRY";
	}
}

/// <summary>
/// Gameplay state. Entry hides the pause panel and exit does nothing beyond one yield. It pairs
/// with PauseState through LastState.
/// </summary>
public class PlayingState : AbsShooterCoroutineUIState
{
	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(false);
		yield return null;
	}
	
    public override IEnumerator Usurped (AbsUIState state, params object[] messages)
	{
		yield return null;
	}

	public override string Key () {
		return "STATE_PLAYING";
	}
	
	/// <summary>
	/// The getter always returns the pause state, whatever was stored through the inherited setter,
	/// so going back from play opens pause.
	/// </summary>
	public override AbsUIState LastState {
		get {
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_PAUSE");
		}
	}
}

/// <summary>
/// Pause state. Entry shows the pause panel, stops gameplay time, binds the mission's task rows,
/// stops looping sounds and shows the feature view. Exit undoes these depending on the loaded
/// scene.
/// </summary>
public class PauseState : AbsShooterCoroutineUIState{
	
	public PauseState(){		
		
	}
	

	
	public override IEnumerator Usurp (AbsUIState state, params object[] messages)
	{
		GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(true);
		// The ticker's time scale is Unity's: gameplay stops while the UI, its tweens and its
		// delays keep running on real time.
		SingletonScript<ShooterGameTricker>.Instance.timeScale = 0;
		
		// The param is fetched by the ShooterPlaying key. Its missionInfo must have at least three
		// taskInfos, because indexes 0 to 2 are read below.
		PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
		
		Submit(new UITaskInfoBinder("pause_01_txt01", null, "pause_01_star01", param.missionInfo.taskInfos[0]));
        Submit(new UITaskInfoBinder("pause_01_txt02", null, "pause_01_star02", param.missionInfo.taskInfos[1]));
        Submit(new UITaskInfoBinder("pause_01_txt03", null, "pause_01_star03", param.missionInfo.taskInfos[2]));
        
        
        // Vehicle, UAV and heart effects and the menu music are stopped so they do not keep
        // playing while paused.
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_vehicle");
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_uav");
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_heart");
        SingletonScript<ShooterSoundManager>.Instance.StopMusic("m_startmenu2");
        
		Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
		yield return null;
	}
	
    /// <summary>
    /// If the pause is left inside gameplay, it hides the panel and sets the ticker back to 1. If a
    /// loading scene is already loaded, only Unity's Time.timeScale is set back to 1. Music resumes
    /// only on high-level systems, and the feature view is hidden in every case.
    /// </summary>
    public override IEnumerator Usurped (AbsUIState state, params object[] messages)
	{
		if(Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
		{
			GameObjectPool.Instance.Find("pause_01panel").SetActiveRecursively(false);
			SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;
		}
		else
		{
			Time.timeScale = 1;
		}
		
		if(SysInfoManager.IsSysLevelHigh){
			SingletonScript<ShooterSoundManager>.Instance.PlayMusic("m_startmenu2");
		}
		
		Platform.HideFeatureview();
		yield return null;
	}

	public override string Key () {
		return "STATE_PAUSE";
	}
	
	/// <summary>
	/// Going back from pause always returns to the playing state.
	/// </summary>
	public override AbsUIState LastState {
		get {
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_PLAYING");
		}
	}
}
