using UnityEngine;

namespace Jalrinor.UI {
    // The collection counter badge of the main and ready panels.
    public class CollectionCount : MonoBehaviour {
        public void Reset() {
            throw new System.NotImplementedException( "issue 5" );
        }
    }
}
