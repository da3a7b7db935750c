/*
 * Refills energy over time while it is below its cap. Each frame, Update starts the ENERGY BgTimer
 * item when energy is short and removes it at the cap. OnTimer, registered in Awake for
 * BgTimerItem events, grants the refills due and schedules the next one. FillEnergy tops energy up
 * at once and stops the timer.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Events;
using UnityEngine;

namespace Jalrinor.Excel {
    /// <summary>
    /// Energy (item "item03", count up to count_limit): while it is below the limit the "ENERGY"
    /// timer runs, and each time it is due one energy comes back (every interval missed while
    /// the game was closed counts too).
    /// </summary>
    public class EnergyManager : MonoBehaviour {
        public const string SESSION = "ENERGY";

        public float refillSeconds = 600f;

        void Awake() {
            EventManager.Instance.Register<BgTimer.BgTimerItem>( OnTimer );
        }

        void OnDestroy() {
            EventManager.Instance.Unregister<BgTimer.BgTimerItem>( OnTimer );
        }

        void Update() {
            ItemInfo energy = ShooterData.Instance.GetEnergyInfo();
            BgTimer.BgTimerItem timer = SingletonScript<BgTimer>.Instance.GetItem( SESSION );
            // Adding only when no timer exists keeps a running countdown from being restarted
            // every frame.
            if ( energy.count < energy.count_limit ) {
                if ( timer == null ) {
                    SingletonScript<BgTimer>.Instance.AddItem( SESSION, TimeSpan.FromSeconds( refillSeconds ) );
                }
            } else if ( timer != null ) {
                SingletonScript<BgTimer>.Instance.RemoveItem( timer );
            }
        }

        /// <summary>
        /// Fills energy up to its limit and stops the timer.
        /// </summary>
        public void FillEnergy() {
            ItemInfo energy = ShooterData.Instance.GetEnergyInfo();
            if ( energy.count < energy.count_limit ) {
                ShooterData.Instance.UpdateItemInfo( "Buy", energy, energy.count_limit - energy.count, true, true );
            }
            BgTimer.BgTimerItem timer = SingletonScript<BgTimer>.Instance.GetItem( SESSION );
            if ( timer != null ) {
                SingletonScript<BgTimer>.Instance.RemoveItem( timer );
            }
        }

        private void OnTimer( BgTimer.BgTimerItem item ) {
            DateTime now = DateTime.UtcNow;
            // Every BgTimer item arrives here, so items of other sessions, and items not yet due,
            // are ignored.
            if ( item.session != SESSION || item.time > now ) {
                return;
            }
            ItemInfo energy = ShooterData.Instance.GetEnergyInfo();
            if ( energy.count >= energy.count_limit ) {
                return;
            }
            TimeSpan interval = TimeSpan.FromSeconds( refillSeconds );
            // One refill for the due time, plus one for each whole interval since then: 1500 s
            // late with 600 s intervals gives 1 + 2 = 3.
            int refills = 1 + (int)( ( now - item.time ).Ticks / interval.Ticks );
            int add = Math.Min( refills, energy.count_limit - energy.count );
            ShooterData.Instance.UpdateItemInfo( "Refill", energy, add, true, true );
            // UpdateItemInfo changed energy.count in place, so this check sees the count after the
            // refill.
            if ( energy.count < energy.count_limit ) {
                // The next due time stays on the original grid. An item due 1500 s ago plus 3 ×
                // 600 s lands 300 s from now, so partial progress is kept.
                DateTime next = item.time + TimeSpan.FromTicks( interval.Ticks * refills );
                SingletonScript<BgTimer>.Instance.AddItem( SESSION, next - now );
            }
        }
    }
}
