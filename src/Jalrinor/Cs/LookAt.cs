using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Head and spine rig: while enabled, turns the spine bone ("Bip001 Spine1", or this
    /// transform) toward target, then by rotateOffset (the pose's offset).
    /// </summary>
    public class LookAt : MonoBehaviour {
        public Vector3 rotateOffset;
        public Transform bone;

        public Vector3 target { get; set; }

        void Awake() {
            bone = FindBone( transform, "Bip001 Spine1" ) ?? transform;
        }

        void LateUpdate() {
            Vector3 dir = target - bone.position;
            if ( dir != Vector3.zero ) {
                bone.rotation = Quaternion.LookRotation( dir ) * Quaternion.Euler( rotateOffset );
            }
        }

        public static Transform FindBone( Transform root, string name ) {
            if ( root.name == name ) {
                return root;
            }
            for ( int i = 0; i < root.childCount; i++ ) {
                Transform found = FindBone( root.GetChild( i ), name );
                if ( found != null ) {
                    return found;
                }
            }
            return null;
        }
    }
}
