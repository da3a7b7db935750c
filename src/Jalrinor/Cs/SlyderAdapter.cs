/*
 * Start hooks the roll button to OnRoll. OnRoll checks the busy flag and the ID_LOTTERY item
 * count, spends one roll, refreshes the label and starts Spin. Spin holds isRunning true until it
 * grants a random prize item and shows that item's name.
 */
using System.Collections;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Cs {
    // The slot machine: a roll spends a free roll, spins for spinSeconds and wins a fragment.
    public class SlyderAdapter : MonoBehaviour {
        public bool isRunning;
        public UILabel freeRolls;
        public UILabel result;
        public NGUIClick roll;
        public float spinSeconds = 2f;

        void Start() {
            roll.onClick += OnRoll;
            UpdateInfo();
        }

        public void UpdateInfo() {
            NGUIRes.SetText( freeRolls, "Free rolls: " + ShooterData.Instance.GetItemInfo( ShooterVideoAds.ID_LOTTERY ).count );
        }

        private void OnRoll( GameObject go, object obj ) {
            ItemInfo free = ShooterData.Instance.GetItemInfo( ShooterVideoAds.ID_LOTTERY );
            // A click during a spin is ignored before anything is spent.
            if ( isRunning ) {
                return;
            }
            // A count of zero or less only toasts, so no roll is spent and no spin starts.
            if ( free.count <= 0 ) {
                SingletonScript<UIToaster>.Instance.Toast( "No free roll" );
                return;
            }
            // The roll is spent and the label refreshed before the spin starts.
            ShooterData.Instance.UpdateItemInfo( "Use", free, -1, true, true );
            UpdateInfo();
            StartCoroutine( Spin() );
        }

        private IEnumerator Spin() {
            isRunning = true;
            yield return new WaitForSeconds( spinSeconds );
            // Random.value lies in [0, 1], so each fragment has about an even chance.
            ItemInfo prize = ShooterData.Instance.GetItemInfo( Random.value < 0.5f ? "Fragment1" : "Fragment2" );
            ShooterData.Instance.UpdateItemInfo( "Lottery", prize, 1, true, true );
            NGUIRes.SetText( result, prize.name );
            isRunning = false;
        }
    }
}
