using UnityEngine;

namespace Jalrinor.GameObjects {
    public static class GameObjectExtensions {
        /// <summary>
        /// Puts the object and every object below it on the given layer.
        /// </summary>
        public static void SetLayerRecursively( this GameObject go, int layer ) {
            go.layer = layer;
            Transform transform = go.transform;
            for ( int i = 0; i < transform.childCount; i++ ) {
                transform.GetChild( i ).gameObject.SetLayerRecursively( layer );
            }
        }
    }
}
