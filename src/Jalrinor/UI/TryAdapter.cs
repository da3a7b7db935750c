/*
 * Fills the panel with a weapon's icon, its name, and its power beside its maximum; power 120 and
 * powerMax 300 show 120->300.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The "try this weapon" panel.
    public class TryAdapter : MonoBehaviour {
        public UISprite icon;
        public UILabel weaponName;
        public UILabel power;

        public void Show( WeaponInfo weapon ) {
            NGUIRes.SetIcon( icon, weapon.icon_id );
            NGUIRes.SetText( weaponName, weapon.name );
            NGUIRes.SetText( power, weapon.power + "->" + weapon.powerMax );
        }
    }
}
