// Stand-in for NGUI's UIProgressBar: a bar whose value runs from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
    float mValue = 0f;

    public float value {
        get {
            return mValue;
        }
        set {
            mValue = Mathf.Clamp01( value );
        }
    }
}
