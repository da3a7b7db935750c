// Stand-in for NGUI's UITable: lays its active children out in one column, in child order.
using UnityEngine;

public class UITable : MonoBehaviour {
    public float cellHeight = 100f;

    public void Reposition() {
        Transform t = transform;
        int row = 0;
        for ( int i = 0; i < t.childCount; i++ ) {
            Transform child = t.GetChild( i );
            if ( !child.gameObject.active ) {
                continue;
            }
            child.localPosition = new Vector3( 0f, -row * cellHeight, 0f );
            row++;
        }
    }
}
