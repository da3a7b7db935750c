/*
 * Names the region of a mesh under a UV by reading a colour map texture and matching the sample to
 * the nearest region colour in a serialized list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureMap : MonoBehaviour {
    public Texture2D mapTexture;

    [System.Serializable]
    public class Reigon {
        public string nameTag = "Nothing";
        public Color ColorTag = Color.black;
    }

    [SerializeField]
    private List<Reigon> regions = new List<Reigon>();

    /// <summary>
    /// Finds the nearest region by squared RGB distance, ignoring alpha; ties keep the earlier
    /// region, and an empty list gives -1. For example, a sample of (0.9, 0.1, 0) is 0.02 from red
    /// and 0.82 from black, so red wins.
    /// </summary>
    int FindRegionByColorTag( Color sample, List<Reigon> regionList ) {
        int index = -1;
        float minDiff = float.MaxValue;
        Vector3 sub = Vector3.zero;

        for ( int i = 0; i < regionList.Count; i++ ) {
            sub.x = regionList[i].ColorTag.r - sample.r;
            sub.y = regionList[i].ColorTag.g - sample.g;
            sub.z = regionList[i].ColorTag.b - sample.b;

            if ( sub.sqrMagnitude < minDiff ) {
                minDiff = sub.sqrMagnitude;
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Same nearest search, on alpha alone, by absolute difference.
    /// </summary>
    int FindRegionByAlphaTag( float alpha, List<Reigon> regionList ) {
        int index = -1;
        float minDiff = float.MaxValue;
        float sub = 0f;

        for ( int i = 0; i < regionList.Count; i++ ) {
            Debug.Log( regionList[i].ColorTag );
            sub = regionList[i].ColorTag.a - alpha;

            if ( Mathf.Abs( sub ) < minDiff ) {
                minDiff = Mathf.Abs( sub );
                index = i;
            }
        }

        return index;
    }

    public string FindRegionByTextureCoordinate( Vector2 uv ) {
        // GetPixelBilinear needs a readable texture.
        Color sample = mapTexture.GetPixelBilinear( uv.x, uv.y );
        int index = FindRegionByColorTag( sample, regions );

        if ( index != -1 ) {
            return regions[index].nameTag;
        }
        else {
            return "Nothing";
        }
    }
}
