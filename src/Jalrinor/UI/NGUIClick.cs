using System;
using UnityEngine;

namespace Jalrinor.UI {
    // A tappable list row or button that hands its payload to the listeners when tapped.
    public class NGUIClick : MonoBehaviour {
        public object obj { get; set; }
        public Action<GameObject, object> onClick;

        public void ClearListener() {
            onClick = null;
        }

        // Called by UIActionHandler on a tap.
        public void OnClick() {
            if ( onClick != null ) {
                onClick( gameObject, obj );
            }
        }
    }
}
