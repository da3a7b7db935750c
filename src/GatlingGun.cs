/*
 * Gatling gun whose Awake also runs Init on a record already set on the prefab; Fire and Recoil
 * pass straight to the base gun.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Effect;

public class GatlingGun : AbsGun
{
    public GatlingGun()
        : base()
    {

    }

    public override void Awake()
    {
        base.Awake();
        if (weaponInfo != null)
        {
            weaponInfo.Init();
        }
    }

    public override void Fire(IWeaponHolder holder)
    {
        base.Fire(holder);

    }

    public override void Recoil(IWeaponHolder holder)
    {
        base.Recoil(holder);
    }

}
