// Stand-in for NGUI's UIAnchor: anchors its object to a point of the screen given as a relative offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour {
    public Vector2 relativeOffset = Vector2.zero;
}
