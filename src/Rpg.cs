/*
 * Rocket launcher whose Fire replaces the base: it ignores the holder and the aim point and spawns
 * the fire and trajectory effects at the anchors' current poses.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Effect;

public class Rpg : AbsGun
{
	public GameObject missile;

    public override void Fire(IWeaponHolder holder)
    {

        SingletonScript<EffectsManager>.Instance.Effect(firePosition.transform.position, firePosition.transform.rotation, fireEffect, 0.3f);
        SingletonScript<EffectsManager>.Instance.Effect(trajectoryPosition.transform.position, trajectoryPosition.transform.rotation, trajectoryEffect, 0.4f);
    }


}
