/*
 * Keeps the player's two equipped weapons in step with GameContext. At start, and whenever
 * player_weapon1 or player_weapon2 changes, both slots reload: weapon1 goes in the hand and
 * weapon2 on the back. Each new weapon is parented to the hand with a zeroed pose, hidden and put
 * on the Weapon layer. It is then handed to ChangeWeapon or BackWeapon, which destroys the
 * previous weapon and shows the new one. OnDestroy removes the listeners that Start added.
 */
using UnityEngine;
using Jalrinor.Res;
using Jalrinor.GameObjects;
using Jalrinor.Cs;
using System;

public class PlayerWeaponLoader : MonoBehaviour
{
    public AbsWeapon currentWeapon1;
    public AbsWeapon currentWeapon2;
    public Transform hand;
    public Transform back;
    // Use this for initialization
    void Start()
    {
        Reset();
        Singleton<GameContext>.Instance.RegisterKvListener<string>("player_weapon1", OnWeaponChange);
        Singleton<GameContext>.Instance.RegisterKvListener<string>("player_weapon2", OnWeaponChange);
    }

    void OnDestroy()
    {
        Singleton<GameContext>.Instance.UnregisterKvListener<string>("player_weapon1", OnWeaponChange);
        Singleton<GameContext>.Instance.UnregisterKvListener<string>("player_weapon2", OnWeaponChange);
    }

    void OnWeaponChange(string key, string oldValue, string newValue, object[] messages)
    {
        // A change to either key reloads both slots, not only the changed one.
        Reset();
    }

    public void Reset()
    {
        LoadWeaponAsync(Singleton<GameContext>.Instance.player_weapon1, (weapon) => {
            ChangeWeapon(weapon);
        });

        LoadWeaponAsync(Singleton<GameContext>.Instance.player_weapon2, (weapon) => {
            BackWeapon(weapon);
        });
    }

	AbsWeapon LoadWeapon(string id){
		
		// CreateWeapon returns null for an unknown id, and the next line would then throw.
		AbsWeapon weapon = AbsWeapon.CreateWeapon(id);
		weapon.transform.parent = hand;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = Vector3.zero;
		weapon.gameObject.SetActiveRecursively(false);
		weapon.gameObject.SetLayerRecursively( LayerMask.NameToLayer( "Weapon" ) );
		return weapon;
	}

	void LoadWeaponAsync(string id, Action<AbsWeapon> callback )
	{
		Action<AbsWeapon> createCallback = (AbsWeapon weapon) => {
			weapon.transform.parent = hand;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localEulerAngles = Vector3.zero;
			// The weapon stays hidden until ChangeWeapon or BackWeapon shows it after placement.
			weapon.gameObject.SetActiveRecursively(false);
			weapon.gameObject.SetLayerRecursively( LayerMask.NameToLayer( "Weapon" ) );
			callback(weapon);
		};
		AbsWeapon.CreateWeapon(id, createCallback);
	}

    void ChangeWeapon(AbsWeapon weapon)
    {
        // The old weapon is destroyed only once its replacement has loaded. An unknown id leaves
        // the current weapon in place, since the callback never runs.
        if (currentWeapon1 != null)
        {
            currentWeapon1.gameObject.SetActiveRecursively(false);
            Destroy(currentWeapon1.gameObject);
        }
		weapon.gameObject.SetActiveRecursively(true);
        currentWeapon1 = weapon;
    }

    void BackWeapon(AbsWeapon weapon)
    {
        if (currentWeapon2 != null)
        {
            currentWeapon2.gameObject.SetActiveRecursively(false);
            Destroy(currentWeapon2.gameObject);
        }
		// Moves the weapon off the hand, where loading put it, and onto the back.
		weapon.transform.parent = back;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = Vector3.zero;
		weapon.gameObject.SetActiveRecursively(true);
        currentWeapon2 = weapon;
    }
}
