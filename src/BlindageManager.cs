using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// Registry of live covers; hands out a random free one.
/// </summary>
public class BlindageManager : SingletonScript<BlindageManager> {
    public List<AbsBlindage> blindages = new List<AbsBlindage>();

    public void Register( AbsBlindage blindage ) {
        if ( !blindages.Contains( blindage ) ) {
            blindages.Add( blindage );
        }
    }

    public void Unregister( AbsBlindage blindage ) {
        blindages.Remove( blindage );
    }

    /// <summary>
    /// A random free cover of the live ones (the requester's own is taken, so never offered); null
    /// when none is free.
    /// </summary>
    public AbsBlindage RandomAvailbleBlindage( GameObject requester ) {
        var free = new List<AbsBlindage>();
        for ( int i = 0; i < blindages.Count; i++ ) {
            var blindage = blindages[i];
            if ( blindage != null && blindage.gameObject.activeInHierarchy && blindage.IsAvailable ) {
                free.Add( blindage );
            }
        }
        return free.Count == 0 ? null : free[Random.Range( 0, free.Count )];
    }
}
