/*
 * Shows the equipped weapon's icon, name and power; slot 1 reads Weapon1 and any other value reads
 * Weapon2, and the panel changes only when Reset is called.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The equipped weapon of slot 1 or 2 on a menu panel.
    public class WeaponAdapter : MonoBehaviour {
        public int slot = 1;
        public UISprite icon;
        public UILabel weaponName;
        public UILabel power;

        public void Reset() {
            WeaponInfo weapon = slot == 1 ? ShooterData.Instance.Weapon1() : ShooterData.Instance.Weapon2();
            NGUIRes.SetIcon( icon, weapon.icon_id );
            NGUIRes.SetText( weaponName, weapon.name );
            NGUIRes.SetText( power, weapon.power.ToString() );
        }
    }
}
