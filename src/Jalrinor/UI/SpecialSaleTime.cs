using System;
using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.UI {
    // The special-sale countdown of the main menu: the time left of the running sale on its
    // label, hidden when no sale runs.
    public class SpecialSaleTime : MonoBehaviour {
        public UILabel label;
        private BgTimer.BgTimerItem item;

        public void Reset() {
            item = SingletonScript<BgTimer>.Instance.GetItem( WeaponAssembler.SESSION );
            Update();
        }

        void Update() {
            TimeSpan left = item == null ? TimeSpan.Zero : item.time - DateTime.UtcNow;
            label.enabled = left > TimeSpan.Zero;
            if ( label.enabled ) {
                label.text = string.Format( "{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds );
            }
        }
    }
}
