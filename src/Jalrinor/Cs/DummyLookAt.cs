using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Aiming rig: while enabled, turns the body about Y toward target and points childTrans (the
    /// hand) at it.
    /// </summary>
    public class DummyLookAt : MonoBehaviour {
        public Transform childTrans;

        public Vector3 target { get; set; }

        void LateUpdate() {
            Vector3 flat = target - transform.position;
            flat.y = 0;
            if ( flat != Vector3.zero ) {
                transform.rotation = Quaternion.LookRotation( flat );
            }
            if ( childTrans != null && target != childTrans.position ) {
                childTrans.LookAt( target );
            }
        }
    }
}
