/*
 * Player Gatling gun whose Awake discards any earlier record and builds one in code, taking its
 * damage from the player's two equipped weapons.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;


/// <summary>
/// 玩家射击控制
/// </summary>
public class PlayerGatlinGun : GatlingGun {

	public PlayerGatlinGun()
	:base()
	{
		
	}

    public override void Awake()
    {
        base.Awake();
        WeaponInfo weaponInfo1 = ShooterData.Instance.GetDataItem<WeaponInfo>(Singleton<GameContext>.Instance.player_weapon1);
        WeaponInfo weaponInfo2 = ShooterData.Instance.GetDataItem<WeaponInfo>(Singleton<GameContext>.Instance.player_weapon2);
        weaponInfo = new WeaponInfo();
        // Damage is the two powers summed and divided by ten, so powers 120 and 80 give "20". Both
        // ids must have records, or this throws.
        weaponInfo.dmg_list = ((weaponInfo1.power + weaponInfo2.power) / 10).ToString();
        weaponInfo.dmg_extra_list = "0";
        weaponInfo.dmg_range = 0.5f;
        weaponInfo.cri_list = "10.0";
        weaponInfo.rld_list = "4";
        weaponInfo.acc_list = "30";
        weaponInfo.cart = 120;
        weaponInfo.currentCart = weaponInfo.cart;
        weaponInfo.spe = 90;
        weaponInfo.auto = 1;
        weaponInfo.auto_dmg = 1;
        weaponInfo.sound = "fx_gatlinshot";
        // Init runs last so it sees every field set above.
        weaponInfo.Init();
    }
}
