/*
 * Shows the local player's PvP profile from any server reply that carries a player record. Start
 * and OnDestroy attach OnRecv to the client's receive event and detach it again. Name, level,
 * score and medals come from the reply, while power is the sum of the locally equipped weapons.
 */
using UnityEngine;
using Dev;
using com.veltevia.gameserver.shooter;
using Jalrinor.Excel;
using Jalrinor.UI;
public class PvpPlayerAdapter : MonoBehaviour {
	public UILabel playerName;
	public UILabel playerLvl;
	public UILabel playerRank;
	public UILabel playerPower;
	public UILabel playerHornor;
	public UILabel playerMedal;
	public UILabel playerMedal2;
	public UISprite playerMilitary;

	void Start(){
		ShooterClientPool.Instance.onRecv += OnRecv;
	}

	void OnDestroy(){
		ShooterClientPool.Instance.onRecv -= OnRecv;
	}
	
	public void Reset(ShooterResponse response){
		WeaponInfo w1 = ShooterData.Instance.Weapon1();
		WeaponInfo w2 = ShooterData.Instance.Weapon2();
        NGUIRes.SetText(playerName,response.Player.Name);
        NGUIRes.SetText(playerLvl, string.Format("Lv.{0}",response.Player.Level));
        // Rank is zero-based: 0 shows #1, and a negative rank or one over 999999 shows #999999+.
        NGUIRes.SetText(playerRank, string.Format("#{0}", response.Player.Rank < 0 || response.Player.Rank > 999999 ? "999999+" : (response.Player.Rank + 1).ToString()));
        NGUIRes.SetText(playerPower,(w1.power+w2.power).ToString());
        NGUIRes.SetText(playerHornor, response.Player.Score.ToString());
        NGUIRes.SetText(playerMedal, response.Player.Medal.ToString());
        NGUIRes.SetText(playerMedal2, response.Player.Medal.ToString());
        NGUIRes.SetIcon(playerMilitary, ShooterData.GetMilitaryIcon(response.Player.Rank), true);
	}

	void OnRecv(ShooterResponse response){
		if(response != null && response.Player != null){
			Reset (response);
		}
	}
}
