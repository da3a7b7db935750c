/*
 * Fills the weapon screen from a WeaponInfo, showing its power against its maximum and each stat's
 * level against that stat's level count.
 */
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The weapon screen: the weapon, its power and the level of each stat against its maximum.
    public class WeaponGoList : MonoBehaviour {
        public UISprite icon;
        public UILabel weaponName;
        public UILabel power;
        public UILabel stats;

        public void Reset( WeaponInfo weapon ) {
            NGUIRes.SetIcon( icon, weapon.icon_id );
            NGUIRes.SetText( weaponName, weapon.name );
            NGUIRes.SetText( power, weapon.power + "->" + weapon.powerMax );
            // Levels are stored from 0 and shown from 1: dmg_level 2 with a dmg_list of four
            // entries reads Damage Lv.3/4.
            NGUIRes.SetText( stats, string.Format( "Damage Lv.{0}/{4}  Critical Lv.{1}/{5}  Reload Lv.{2}/{6}  Accuracy Lv.{3}/{7}",
                weapon.dmg_level + 1, weapon.cri_level + 1, weapon.rld_level + 1, weapon.acc_level + 1,
                Levels( weapon.dmg_list ), Levels( weapon.cri_list ), Levels( weapon.rld_list ), Levels( weapon.acc_list ) ) );
        }

        private static int Levels( string list ) {
            // The maximum is the number of comma-separated entries in the list; a null or empty
            // list counts as one level.
            return string.IsNullOrEmpty( list ) ? 1 : list.Split( ',' ).Length;
        }
    }
}
