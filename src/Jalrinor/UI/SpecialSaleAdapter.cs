/*
 * Shows one limited weapon offer at its normal and its special price, counts its timer down every
 * frame, and buys it through ShooterData. After the purchase, the weapon replaces slot 1 if its
 * type matches the weapon there and slot 2 otherwise. The offer's timer is then removed, and the
 * UI manager's Last is called.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // A limited-time weapon offer with its countdown; item is the offer's timer.
    public class SpecialSaleAdapter : MonoBehaviour {
        public BgTimer.BgTimerItem item;
        public UISprite icon;
        public UILabel weaponName;
        public UILabel price;
        public UILabel newPrice;
        public UILabel time;
        public NGUIClick buy;

        // The offer of a sale still running from an earlier session.
        void Start() {
            // Only the first weapon flagged isSpecialSale is considered.
            WeaponInfo weapon = ShooterData.Instance.SelectAll<WeaponInfo>().Find( w => w.isSpecialSale );
            // A timer assigned before Start is kept; otherwise it is fetched under
            // WeaponAssembler.SESSION followed by the weapon's ID.
            if ( item == null && weapon != null ) {
                item = SingletonScript<BgTimer>.Instance.GetItem( WeaponAssembler.SESSION + weapon.ID );
            }
        }

        public void Show( WeaponInfo weapon ) {
            ItemInfo weaponItem = ShooterData.Instance.GetItemInfo( weapon.ID );
            NGUIRes.SetIcon( icon, weapon.icon_id );
            NGUIRes.SetText( weaponName, weapon.name );
            // Each price is prefixed with the emotion string of its currency item's icon, so the
            // old and new prices can be in different currencies.
            NGUIRes.SetText( price, ShooterData.Instance.GetEmotionStr( ShooterData.Instance.GetItemInfo( weaponItem.price ).icon ) + weaponItem.price_count );
            NGUIRes.SetText( newPrice, ShooterData.Instance.GetEmotionStr( ShooterData.Instance.GetItemInfo( weapon.special_price_tye ).icon ) + weapon.special_price );
            buy.ClearListener();
            buy.obj = weapon;
            buy.onClick += OnBuy;
        }

        private void OnBuy( GameObject go, object obj ) {
            WeaponInfo weapon = (WeaponInfo)obj;
            ShooterData.Instance.BuySpecial( weapon, bought => {
                if ( weapon.type == ShooterData.Instance.Weapon1().type ) {
                    Singleton<GameContext>.Instance.player_weapon1 = weapon.ID;
                } else {
                    Singleton<GameContext>.Instance.player_weapon2 = weapon.ID;
                }
                SingletonScript<WeaponAssembler>.Instance.RemoveSpecialSale( item );
                // Cleared so that Update stops writing the countdown.
                item = null;
                SingletonScript<ShooterUIManager>.Instance.Last();
            } );
        }

        void Update() {
            if ( item != null ) {
                TimeSpan left = item.time - DateTime.UtcNow;
                // Days are dropped: with 1 day and 2 hours left, the label shows 02:00:00.
                time.text = new TimeSpan( left.Hours, left.Minutes, left.Seconds ).ToString();
            }
        }
    }
}
