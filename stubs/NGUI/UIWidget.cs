// Stand-in for NGUI's UIWidget: the base of labels and sprites, holding a colour whose alpha is the widget's alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour {
    Color mColor = Color.white;

    public Color color {
        get {
            return mColor;
        }
        set {
            mColor = value;
        }
    }

    public float alpha {
        get {
            return mColor.a;
        }
        set {
            mColor.a = Mathf.Clamp01( value );
        }
    }
}
