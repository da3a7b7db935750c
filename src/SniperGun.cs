/*
 * Sniper gun that shows a laser line while Use runs. Use wraps the base coroutine: it turns the
 * line on first, waits one second for an AI soldier holder, steps the base through to its end,
 * then turns the line off. LateUpdate redraws the line each frame from the muzzle along its
 * forward direction.
 */
using System.Collections;
using Jalrinor.Cs;
using UnityEngine;
using Jalrinor.Effect;
using Jalrinor.Excel;
using Jalrinor.Res;

public class SniperGun:AbsGun{

    public LineRenderer laserLine;

    public AbsShooterHit hit;

    public override void Awake()
    {
        base.Awake();
        // A line is created only when none is assigned, the system level is high and the loaded
        // scene is not ShooterMain.
        if (laserLine == null && SysInfoManager.IsSysLevelHigh && Application.loadedLevelName != "ShooterMain")
        {
            laserLine = ResManager.InstantiateComponent<LineRenderer>("Prefabs/Weapon/Laser");
            laserLine.transform.parent = transform;
            laserLine.enabled = false;
        }
    }

    public override IEnumerator Use(IWeaponHolder holder)
    {
        // This only creates the iterator, and none of the base body runs until MoveNext, so the
        // laser and the AI wait come before the cart check.
        var coroutine = base.Use(holder);
        if (laserLine != null)
        {
            laserLine.enabled = true;
        }
        if (holder is AISoldierController)
        {
            yield return new WaitForSeconds(1);
        }
        while (coroutine != null && coroutine.MoveNext())
        {
            // Yielding the base's Current passes its waits on to Unity unchanged.
            yield return coroutine.Current;
        }
        if (laserLine != null)
        {
            laserLine.enabled = false;
        }
    }
	
	public override void Fire(IWeaponHolder holder) {
		
		base.Fire(holder);
		
	}

    public override void Recoil(IWeaponHolder holder)
    {
		base.Recoil(holder);		
	}

    public override void LateUpdate()
    {
        base.LateUpdate();
        if (laserLine != null && laserLine.enabled)
        {
            var ray = new Ray( firePosition.transform.position,  firePosition.transform.forward);
            // The line ends at the hit, or with no hit at the end of the ray cast's 999 units.
            if (ShooterHitHelper.Raycast(ray, out hit))
            {
                laserLine.SetPosition(0, firePosition.transform.position);
                laserLine.SetPosition(1, hit.point);
            }
            else
            {
                laserLine.SetPosition(0, firePosition.transform.position);
                laserLine.SetPosition(1, ray.origin + ray.direction * 999);
            }
        }
    }
}
