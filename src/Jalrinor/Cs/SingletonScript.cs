using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Scene singleton component: Instance is the scene's T (active or hidden), or a new
    /// GameObject named after T carrying one. A destroyed instance is looked up again.
    /// </summary>
    public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T Instance {
            get {
                if ( instance == null ) {
                    T[] found = Resources.FindObjectsOfTypeAll<T>();
                    for ( int i = 0; i < found.Length; i++ ) {
                        if ( found[i] != null ) {
                            instance = found[i];
                            break;
                        }
                    }
                    if ( instance == null ) {
                        GameObject go = new GameObject( typeof( T ).Name );
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
