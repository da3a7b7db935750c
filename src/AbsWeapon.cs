/*
 * Base for every weapon: it holds the WeaponInfo record, the muzzle and trajectory anchor objects
 * and the effect types, and declares the fire, recoil, damage, reload and use steps that
 * subclasses fill in. CreateWeapon looks up the record by id, picks a prefab or a downloaded
 * asset, and passes each instance it creates through SetWeaponInfo, which gives it an initialised
 * record with a full cart. Awake resolves the anchors and caches their transforms for LookAt.
 */
using System;
using Jalrinor.Cs;
using UnityEngine;
using System.Collections;
using Jalrinor.Net;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Effect;

public abstract class AbsWeapon : AbsItem, IWeapon
{
    [SerializeField]
    public WeaponInfo weaponInfo;
    public GameObject firePosition;
    public GameObject trajectoryPosition;
    public bool isRandomTrajectory;

    public EffectsManager.EffectType fireEffect = EffectsManager.EffectType.Fire;
    public EffectsManager.EffectType trajectoryEffect = EffectsManager.EffectType.BulletTrajectory_White;

	private Transform fireTrans;
	private Transform trajectoryTrans;

    public abstract void Fire(IWeaponHolder holder);

    public abstract void Recoil(IWeaponHolder holder);

    public abstract void Damage(IWeaponHolder holder);

    public abstract void Reload(IWeaponHolder holder);

    public abstract IEnumerator Use(IWeaponHolder holder);

	public static AbsWeapon CreateWeapon(string weaponId)
	{
		WeaponInfo weaponInfo = ShooterData.Instance.GetDataItem<WeaponInfo>(weaponId);
		if(weaponInfo == null)
		{
			return null;
		}
		AbsWeapon weapon = null;
		// With no download_url, the record's model_id names the prefab. Otherwise a stock sniper
		// or submachine prefab stands in, chosen by type, since this overload never checks for a
		// downloaded file.
		if(string.IsNullOrEmpty(weaponInfo.download_url))
		{
			weapon = ResManager.InstantiateComponent<AbsWeapon>(weaponInfo.model_id);
			weapon.SetWeaponInfo(weaponInfo);
		}else
		{
			if(weaponInfo.type == (int)ShooterConst.WeaponType.SniperGun)
			{
				weapon = ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Weapon/WP_sniper_00");
			}
			else
			{
				weapon = ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Weapon/WP_submachine_00");
			}
			weapon.SetWeaponInfo(weaponInfo);
		}

		return weapon;
	}

	/// <summary>
	/// In the callback form, an id with no record means the callback is never invoked. A
	/// download_url whose file already exists under DownloadManager.DIR is loaded asynchronously,
	/// so the callback may run after this method returns; in the other branches it runs before.
	/// </summary>
	public static void CreateWeapon(string weaponId, Action<AbsWeapon> callback)
	{
		WeaponInfo weaponInfo = ShooterData.Instance.GetDataItem<WeaponInfo>(weaponId);
		if(weaponInfo == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(weaponInfo.download_url)){
			AbsWeapon weapon = null;
			weapon = ResManager.InstantiateComponent<AbsWeapon>(weaponInfo.model_id);
			weapon.SetWeaponInfo(weaponInfo);
			callback(weapon);
		}
		else if(System.IO.File.Exists(DownloadManager.DIR + DownloadManager.GetFileNameWithExt(weaponInfo.download_url)))
		{
			string assetName = DownloadManager.GetFileName(weaponInfo.download_url);
			ResManager.InstantiateAsync<AbsWeapon>("r://" + assetName + "." + assetName, (AbsWeapon weapon) => {
				weapon.SetWeaponInfo(weaponInfo);
				callback(weapon);
			});
		}
		else
		{
			AbsWeapon weapon = null;
			if(weaponInfo.type == (int)ShooterConst.WeaponType.SniperGun)
			{
				weapon = ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Weapon/WP_sniper_00");
			}
			else
			{
				weapon = ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Weapon/WP_submachine_00");
			}
			weapon.SetWeaponInfo(weaponInfo);
			callback(weapon);
		}
	}

    public override void Awake()
    {
        base.Awake();
        // Without inspector assignment, the anchors must exist as children with these names:
        // transform.Find returns null otherwise, and reading gameObject then throws.
        if (firePosition == null)
        {
            firePosition = transform.Find("Dummy_gun_fire").gameObject;
        }
        if (trajectoryPosition == null)
        {
            trajectoryPosition = transform.Find("Dummy_gun_bullet").gameObject;
        }
		
		fireTrans = firePosition.transform;
		trajectoryTrans = trajectoryPosition.transform;
    }

    public virtual WeaponInfo GetWeaponInfo()
    {
        return weaponInfo;
    }

    public virtual void SetWeaponInfo(WeaponInfo weaponInfo)
    {
        if (weaponInfo != null)
        {
            // The stored record is the result of DeepClone and gets Init; its currentCart starts
            // at the source record's cart.
            this.weaponInfo = weaponInfo.DeepClone();
            this.weaponInfo.Init();
            this.weaponInfo.currentCart = weaponInfo.cart;
            // Enum.Parse throws if fire_id1 or fire_id2 is not the name of an EffectType member,
            // so both must match exactly.
            fireEffect = (EffectsManager.EffectType)System.Enum.Parse(typeof(EffectsManager.EffectType), weaponInfo.fire_id1);
            trajectoryEffect = (EffectsManager.EffectType)System.Enum.Parse(typeof(EffectsManager.EffectType), weaponInfo.fire_id2);
        }
    }

    public virtual bool CartEnough()
    {
        if (weaponInfo != null)
        {
            // Without a record, CartEnough reports false.
            return weaponInfo.currentCart > 0;
        }
        return false;
    }

    public virtual void LookAt(Vector3 position)
    {
        // Both anchors turn toward the point, so the muzzle effect and the trajectory start face
        // where Fire aims.
        if (fireTrans != null)
        {
            fireTrans.LookAt(position);
        }
        if (trajectoryTrans != null)
        {
            trajectoryTrans.LookAt(position);
        }
    }
}
