/*
 * Shotgun that keeps the base gun's fire and recoil; both overrides only call base.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;
using Jalrinor.Effect;


public class ShotGun : AbsGun 
{
	public override void Fire(IWeaponHolder holder) {
		
		base.Fire(holder);
		
	}
	
	public override void Recoil(IWeaponHolder holder) {
		base.Recoil(holder);		
	}

}
