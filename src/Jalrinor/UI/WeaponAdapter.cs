using UnityEngine;

namespace Jalrinor.UI {
    // The equipped-weapon view of a menu panel.
    public class WeaponAdapter : MonoBehaviour {
        public void Reset() {
            throw new System.NotImplementedException( "issue 5" );
        }
    }
}
