using UnityEngine;

/// <summary>
/// Layer masks built from layer numbers or names.
/// </summary>
public static class LayerHelper {
    /// <summary>
    /// A mask of every layer except the given ones; negative (unknown) layers are ignored.
    /// </summary>
    public static int ExceptLayer( params int[] layers ) {
        int mask = ~0;
        for ( int i = 0; i < layers.Length; i++ ) {
            if ( layers[i] >= 0 && layers[i] < 32 ) {
                mask &= ~( 1 << layers[i] );
            }
        }
        return mask;
    }

    public static int ExceptLayer( params string[] layerNames ) {
        int[] layers = new int[layerNames.Length];
        for ( int i = 0; i < layerNames.Length; i++ ) {
            layers[i] = LayerMask.NameToLayer( layerNames[i] );
        }
        return ExceptLayer( layers );
    }

    public static bool IsLayerMask( int layerMask, GameObject go ) {
        return ( layerMask & ( 1 << go.layer ) ) != 0;
    }
}
