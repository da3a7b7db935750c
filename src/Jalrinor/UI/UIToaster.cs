/*
 * A singleton that shows text on one label and hides it two seconds after the most recent toast.
 */
using System.Collections;
using Jalrinor.Cs;
using UnityEngine;

namespace Jalrinor.UI {
    // Shows a short message on its label for two seconds.
    public class UIToaster : SingletonScript<UIToaster> {
        public UILabel label;

        void Awake() {
            if ( label == null ) {
                // Without a label set in the scene, one is added to this object.
                label = gameObject.AddComponent<UILabel>();
            }
            label.enabled = false;
        }

        public void Toast( string text ) {
            label.text = text;
            label.enabled = true;
            // Stopping the pending hide restarts the two seconds, so an earlier toast's timer
            // cannot cut short a newer message.
            StopAllCoroutines();
            StartCoroutine( Hide() );
        }

        private IEnumerator Hide() {
            yield return new WaitForSeconds( 2f );
            label.enabled = false;
        }
    }
}
