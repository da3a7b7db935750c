/*
 * AddSpecialSale flags the weapon, saves it and adds a per-weapon timer and the shared SESSION
 * timer, both lasting saleHours. A sale ends either through RemoveSpecialSale or through OnTimer,
 * which receives BgTimer items posted on the EventManager bus; both paths end in EndSale. EndSale
 * clears the flag and, once no weapon is still flagged, removes the shared SESSION timer.
 * Registering in Awake and unregistering in OnDestroy must stay paired, so a destroyed instance
 * gets no timer events.
 */
using System;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Limited-time weapon offers: each runs on the timer "WEAPON_SPECIAL" + weapon ID, and the
    /// timer "WEAPON_SPECIAL" ends with the latest offer. A weapon leaves the sale when its
    /// offer is bought (RemoveSpecialSale) or its time is up.
    /// </summary>
    public class WeaponAssembler : MonoBehaviour {
        public const string SESSION = "WEAPON_SPECIAL";

        public float saleHours = 12f;

        void Awake() {
            EventManager.Instance.Register<BgTimer.BgTimerItem>( OnTimer );
        }

        void OnDestroy() {
            EventManager.Instance.Unregister<BgTimer.BgTimerItem>( OnTimer );
        }

        public BgTimer.BgTimerItem AddSpecialSale( WeaponInfo weapon ) {
            weapon.isSpecialSale = true;
            ShooterData.Instance.Update( weapon );
            TimeSpan duration = TimeSpan.FromHours( saleHours );
            BgTimer.BgTimerItem item = SingletonScript<BgTimer>.Instance.AddItem( SESSION + weapon.ID, duration );
            SingletonScript<BgTimer>.Instance.AddItem( SESSION, duration );
            return item;
        }

        public void RemoveSpecialSale( BgTimer.BgTimerItem item ) {
            if ( item == null ) {
                return;
            }
            SingletonScript<BgTimer>.Instance.RemoveItem( item );
            // The session string is still read from the item after its timer has been removed, to
            // find the weapon.
            EndSale( item.session );
        }

        private void OnTimer( BgTimer.BgTimerItem item ) {
            // The shared SESSION item is skipped because no weapon ID follows it. Only items whose
            // time has passed end a sale.
            if ( item.session.StartsWith( SESSION ) && item.session != SESSION && item.time <= DateTime.UtcNow ) {
                EndSale( item.session );
            }
        }

        private void EndSale( string session ) {
            // The text after SESSION is the weapon ID that AddSpecialSale appended.
            WeaponInfo weapon = ShooterData.Instance.GetWeaponInfo( session.Substring( SESSION.Length ) );
            // Checking the flag means a sale ended twice, by purchase and then by timer, is saved
            // only once.
            if ( weapon != null && weapon.isSpecialSale ) {
                weapon.isSpecialSale = false;
                ShooterData.Instance.Update( weapon );
            }
            // The shared timer outlives any single offer and is removed only after the last
            // flagged weapon is gone.
            if ( ShooterData.Instance.SelectAll<WeaponInfo>().Find( w => w.isSpecialSale ) == null ) {
                SingletonScript<BgTimer>.Instance.RemoveItem( SingletonScript<BgTimer>.Instance.GetItem( SESSION ) );
            }
        }
    }
}
