using System;
using Jalrinor.Cs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Jalrinor.Res {
    /// <summary>
    /// Instantiates the prefab at a Resources path ("r://name.name" for a downloaded bundle's
    /// asset, registered under that path); null when there is none.
    /// </summary>
    public static class ResManager {
        public static Object Instantiate( string path ) {
            Object prefab = Resources.Load( path );
            return prefab is GameObject ? Object.Instantiate( prefab ) : null;
        }

        public static T Instantiate<T>( string path ) where T : Object {
            return Instantiate( path ) as T;
        }

        public static T InstantiateComponent<T>( string path ) where T : Component {
            GameObject go = Instantiate( path ) as GameObject;
            return go != null ? go.GetComponent<T>() : null;
        }

        // The bundle load finishes on the next frame.
        public static void InstantiateAsync<T>( string path, Action<T> callback ) where T : Component {
            SingletonScript<Handler>.Instance.HandleDelay( ( message ) => callback( InstantiateComponent<T>( path ) ), 0f );
        }
    }
}
