/*
 * Sets up a pre-match skill panel: three fixed skill rows taken from the player's chosen skills,
 * plus one row that buys a random skill. Start fills every row once from ShooterData and attaches
 * the click handlers. Buying a fixed skill gets three units through ShooterData. The random
 * purchase takes currency directly, writes the rolled skill to GameContext, and refreshes the
 * ready screen.
 */
using UnityEngine;

using Jalrinor.Cs;
using Jalrinor.UI;
using Jalrinor.Excel;
using Jalrinor.Events;
using Jalrinor.Tasks;

public class SkillAdapter : MonoBehaviour {

	[System.Serializable]
	public class SkillView {
		public UISprite icon;
		public UILabel name;
		public UILabel count;
		
		public UISprite priceIcon;
		public UILabel price;
		
		public NGUIClick buy;
		public NGUIClick tips;
	}
	
	public SkillView randomSkill;
	public SkillView skill1;
	public SkillView skill2;
	public SkillView skill3;
	
	public UILabel randomSkillDescription;

	/// <summary>
	/// Runs once, so handlers are attached a single time without clearing.
	/// </summary>
	void Start() {
		SkillInfo skillInfo1 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill1);
		SkillInfo skillInfo2 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill2);
		SkillInfo skillInfo3 = ShooterData.Instance.GetSkillInfo(Singleton<GameContext>.Instance.player_skill3);
		SetSkill(skill1, skillInfo1);
		SetSkill(skill2, skillInfo2);
		SetSkill(skill3, skillInfo3);
		
		// The random-skill row binds ItemInfo to both buttons, whereas SetSkill binds SkillInfo to
		// the tips button.
		ItemInfo itemInfo = ShooterData.Instance.GetRandomSkill();
		ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(itemInfo.price);
		randomSkill.price.text = itemInfo.price_count.ToString();
		randomSkill.name.text = itemInfo.name;
		NGUIRes.SetIcon(randomSkill.priceIcon, priceInfo.icon);
		
		randomSkill.buy.obj = itemInfo;
		randomSkill.buy.onClick += OnRandomSkillClick;
		randomSkill.tips.obj = itemInfo;
		randomSkill.tips.onClick += OnTipsClick;
	}

	public void OnRandomSkillClick(GameObject go, object obj) {
		ItemInfo itemInfo = (ItemInfo) obj;
		ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(itemInfo.price);
		// The multiplier of 1 makes this a single purchase, unlike the triple price on the fixed
		// rows.
		int price = itemInfo.price_count * 1;
		// Currency is checked and deducted here instead of through BuyItemInfo; the changed record
		// is then saved with UpdateItemInfo under "Buy".
		if (priceInfo.count >= price) {
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_moneyout");
			priceInfo.count -= price;
			ShooterData.Instance.UpdateItemInfo("Buy", priceInfo);
			
			GameObjectPool.Instance.FindComponent<UILabel>("ready_01_time01").enabled = true;
			GameObjectPool.Instance.FindComponent<UISprite>("ready_01_warning02").enabled = true;
			SkillInfo skillInfo = ShooterData.Instance.RandomSkill();
			// The rolled skill is kept as the player's extra skill for the next match.
			Singleton<GameContext>.Instance.player_skill_extra = skillInfo.ID;
			randomSkillDescription.text = skillInfo.description;
			
			GameObjectPool.Instance.FindComponent<UIWidget>("ready_01_time01").enabled = true;
			GameObjectPool.Instance.FindComponent<UIWidget>("ready_01_warning02").enabled = true;
			
			// Only the "EnergyExtra" tag makes the match free of energy, and both branches refresh
			// the ready screen so its cost display updates.
			if (skillInfo.tag == "EnergyExtra") {
				Singleton<GameContext>.Instance.tmp_energy_free = true;
				GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
			} else {
				Singleton<GameContext>.Instance.tmp_energy_free = false;
				GameObjectPool.Instance.FindComponent<ReadyAdapter>("_UI").Reset();
			}
			
			Singleton<TaskManager>.Instance.Submit(new UIParticleTask("ready_01_start01", "UIHalo103Loader", 1f));
		} else {
			// When funds are short, the item ID is stored as the pending type, and a NotEnough
			// event is posted for a listener to handle.
			Singleton<GameContext>.Instance.tmp_open_type = itemInfo.ID;
			Singleton<GameContext>.Instance.tmp_buy_type = itemInfo.ID;
			
			EventManager.Instance.Post<ShooterData.ItemInfoEvent>(
				new ShooterData.ItemInfoEvent(itemInfo, ShooterData.ItemInfoEvent.Type.NotEnough)
			);
		}
	}
	
	private void OnBuySkillClick(GameObject go, object obj) {
		ItemInfo itemInfo = (ItemInfo) obj;
		// Buys three units, and on success adds 3 to the support-purchase statistic and shows a
		// "+3" balloon over the button.
		ShooterData.Instance.BuyItemInfo(itemInfo, 3, delegate(ItemInfo info) {
			SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_moneyout");
			Singleton<GameContext>.Instance.st_support_purchased += 3;
			SingletonScript<UIBallon>.Instance.Show(go.GetComponent<UIAnchor>(), itemInfo.icon, "+3", new Vector2(0f, 0.1f), new Vector2(0f, 0.1f), 0.75f);
		});
	}
	
	/// <summary>
	/// The type of obj tells the rows apart: fixed rows pass SkillInfo and use its description,
	/// while the random row passes ItemInfo and uses its tips text. Both dialog buttons only close
	/// the dialog.
	/// </summary>
	private void OnTipsClick(GameObject go, object obj) {
		if (obj is SkillInfo) {
			SkillInfo skillInfo = (SkillInfo) obj;
			SingletonScript<ShooterUIManager>.Instance.Next("STATE_SKILLTIPS", new object[] {
				new TipsDialog.Message(string.Empty, 
				skillInfo.name, skillInfo.description,
				"OK", skillInfo.icon,
				delegate() { SingletonScript<ShooterUIManager>.Instance.Last(); } , 
				delegate() { SingletonScript<ShooterUIManager>.Instance.Last(); }, false)});
		} else {
			ItemInfo itemInfo = (ItemInfo) obj;
			SingletonScript<ShooterUIManager>.Instance.Next("STATE_SKILLTIPS", new object[] {
				new TipsDialog.Message(string.Empty, 
				itemInfo.name, itemInfo.tips,
				"OK", itemInfo.icon,
				delegate() { SingletonScript<ShooterUIManager>.Instance.Last(); } , 
				delegate() { SingletonScript<ShooterUIManager>.Instance.Last(); }, false)});
		}
	}
	
	private void SetSkill(SkillView skillView, SkillInfo skillInfo) {
		ItemInfo iteminfo = ShooterData.Instance.GetItemInfo(skillInfo.ID);
		ItemInfo priceInfo = ShooterData.Instance.GetItemInfo(iteminfo.price);
		skillView.name.text = skillInfo.name.ToString();
		// The shown price is three times the unit price to match the three-unit purchase: a
		// price_count of 20 is shown as 60.
		skillView.price.text = (iteminfo.price_count * 3).ToString();
		NGUIRes.SetIcon(skillView.icon, skillInfo.icon);
		NGUIRes.SetIcon(skillView.priceIcon, priceInfo.icon);
		NGUIClick buy = skillView.buy.GetComponent<NGUIClick>();
		buy.obj = iteminfo;
		buy.onClick += OnBuySkillClick;
		
		skillView.tips.obj = skillInfo;
		skillView.tips.onClick += OnTipsClick;
	}
}
