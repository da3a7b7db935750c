/*
 * Weapon screen state that points the weapon list at the WeaponInfo given as the first message. It
 * keeps the messages so that a later Reset without messages reuses the same weapon.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.UI;
using Jalrinor.Excel;

public class WeaponState : AbsShooterMainCoroutineUIState {
	
	public object[] msgs;
	
	public WeaponState() {}
	
	public override void Reset(AbsUIState fromState, params object[] messages) {
		// messages[0] must be a WeaponInfo, or the cast throws; an empty call relies on an earlier
		// call having stored msgs.
		if (messages != null && messages.Length > 0) {
			msgs = messages;
			WeaponInfo weaponInfo = (WeaponInfo)messages[0];
			GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").Reset(weaponInfo);
		} else {
			WeaponInfo weaponInfo = (WeaponInfo)msgs[0];
			GameObjectPool.Instance.FindComponent<WeaponGoList>("_UI").Reset(weaponInfo);
		}
	}
	
	public override string Key() {
		return "STATE_WEAPON";
	}
	
	public override string GoName() {
		return "weapon_01panel";
	}
}
