/*
 * Finds a GameObject by exact name through one shared instance, including inactive objects, and
 * remembers each hit so later lookups skip the full search; FindComponent builds on Find.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene objects by name, hidden ones included; a found object is kept until it is destroyed or
/// renamed.
/// </summary>
public class GameObjectPool {
    private static readonly GameObjectPool instance = new GameObjectPool();

    private readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    public static GameObjectPool Instance {
        get { return instance; }
    }

    public GameObject Find( string name ) {
        GameObject go;
        if ( cache.TryGetValue( name, out go ) ) {
            // Unity's == treats a destroyed object as null, so a destroyed or renamed entry fails
            // here and is dropped before searching again.
            if ( go != null && go.name == name ) {
                return go;
            }
            cache.Remove( name );
        }
        // A miss caches nothing, so an absent name is searched for again on every call.
        GameObject[] all = Resources.FindObjectsOfTypeAll<GameObject>();
        for ( int i = 0; i < all.Length; i++ ) {
            if ( all[i] != null && all[i].name == name ) {
                cache[name] = all[i];
                return all[i];
            }
        }
        return null;
    }

    public T FindComponent<T>( string name ) where T : Component {
        GameObject go = Find( name );
        return go != null ? go.GetComponent<T>() : null;
    }
}
