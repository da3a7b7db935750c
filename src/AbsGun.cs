/*
 * Fires a gun as a coroutine. Use spends rounds from weaponInfo.currentCart over max(auto,
 * auto_dmg) steps. Each step waits a frame, then aims, fires and recoils during the first auto
 * steps, calls Damage during the first auto_dmg steps, and waits Interval. Recoil, Damage and
 * Reload hand the work back to the holder, and an empty cart reloads, after a 0.5 s wait for type
 * 2. Fire draws the muzzle and trajectory effects and scatters the impact point by accuracy.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.Effect;
using Jalrinor.Cs;

/// <summary>
/// 枪基类
/// </summary>
public abstract class AbsGun : AbsWeapon {
	
	private bool attack = false;

	public virtual void LateUpdate()
	{
		
	}
	
	public override void Fire(IWeaponHolder holder) {
		
		float trajectoryDistance = Vector3.Distance(trajectoryPosition.transform.position, holder.GetAimPosition());
        float effectSpeed = SingletonScript<EffectsManager>.Instance.EffectSpeed(trajectoryEffect);
		float delay = trajectoryDistance/effectSpeed;
		if (holder.IsShowFire()) {
            SingletonScript<EffectsManager>.Instance.Effect(firePosition.transform.position, firePosition.transform.rotation, firePosition.transform, fireEffect, 0.1f);
		}

		
		Vector3 impactPosition = holder.GetAimPosition();
		if (isRandomTrajectory)
		{
            // Scatter radius is distance × (100 − acc) / 2000: at 50 units and acc 30 it is 1.75
            // units, and an acc of 100 or more gives none.
            impactPosition += Random.insideUnitSphere * trajectoryDistance * Mathf.Max(0, 100 - weaponInfo.acc) / 2000f;
		}
		
		if (holder.IsShowTrajectory()) {
            // The holder must also be an AbsItem, or this cast throws.
            SingletonScript<EffectsManager>.Instance.BulletTrajectory((AbsItem)holder, impactPosition, firePosition.transform, trajectoryEffect);
		}
		
	}
	public override void Recoil(IWeaponHolder holder) {
		if(holder!=null)
			holder.Recoil(this);
	}
	public override void Damage(IWeaponHolder holder)
	{
		if(holder!=null)
			holder.Damage(this);
	}
	public override void Reload(IWeaponHolder holder) {
		if(holder!=null)
			holder.Reload(this);
	}


	public override IEnumerator Use(IWeaponHolder holder) {
		if(holder != null && weaponInfo != null) {
			// An empty cart spends the whole call on a reload and fires nothing.
			if(weaponInfo.currentCart <= 0){
				switch(weaponInfo.type){
				case 1:
					break;
				case 2:
					yield return new WaitForSeconds(0.5f);
					break;
				}
				Reload( holder );
				yield break;
			}else{
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect(weaponInfo.sound, firePosition.transform.position);
				int i=0;
				// Example: auto 3 and auto_dmg 5 run five steps; the first three spend rounds and
				// fire, and all five deal damage.
				while(i < Mathf.Max( weaponInfo.auto, weaponInfo.auto_dmg ))
				{
					yield return new WaitForEndOfFrame();
					if(i < weaponInfo.auto){
						weaponInfo.currentCart--;
						LookAt(holder.GetAimPosition());
						Fire(holder);
						Recoil(holder);
					}
					//造成多次伤害
					if(i < weaponInfo.auto_dmg){
						Damage(holder);
					}
					yield return new WaitForSeconds(Interval);
					if(weaponInfo.currentCart <= 0){
						switch(weaponInfo.type){
						case 1:
							break;
						case 2:
							yield return new WaitForSeconds(0.5f);
							break;
						}
						Reload( holder );
					}
					i++;
				}
			}
		}
		yield return null;
    }

	///<summary>
	///射击间隔
	///</summary>
	public float Interval{
		get{
            // Seconds between steps: spe 90 gives 3/90 ≈ 0.033 s, and an spe of zero or less is
            // treated as 1, giving 3 s.
            return 3f / (weaponInfo.spe <= 0 ? 1f : weaponInfo.spe);
		}
		
	}
	
	
	
}
