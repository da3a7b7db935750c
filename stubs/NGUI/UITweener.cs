// Stand-in for NGUI's UITweener: advances a linear factor from 0 to 1 over duration and hands it to OnUpdate.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
    public enum Style {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public bool ignoreTimeScale = true;
    public float tweenFactor = 0f;

    bool mStarted = false;
    float mStartTime = 0f;
    float mLastRealTime = 0f;
    float mDirection = 1f;

    float amountPerDelta {
        get {
            return duration > 0f ? mDirection / duration : mDirection * 1000f;
        }
    }

    void OnEnable() {
        mLastRealTime = Time.realtimeSinceStartup;
    }

    void Update() {
        float realTime = Time.realtimeSinceStartup;
        float delta = ignoreTimeScale ? realTime - mLastRealTime : Time.deltaTime;
        float time = ignoreTimeScale ? realTime : Time.time;
        mLastRealTime = realTime;

        if ( !mStarted ) {
            mStarted = true;
            mStartTime = time + delay;
        }
        if ( time < mStartTime ) {
            return;
        }

        // The linear factor goes to OnUpdate unchanged; NGUI's UITweener first maps it through its
        // animationCurve and easing method before calling OnUpdate.
        tweenFactor += amountPerDelta * delta;
        if ( style == Style.Loop ) {
            if ( tweenFactor > 1f ) {
                tweenFactor -= Mathf.FloorToInt( tweenFactor );
            }
        } else if ( style == Style.PingPong ) {
            if ( tweenFactor > 1f ) {
                tweenFactor = 1f - ( tweenFactor - Mathf.FloorToInt( tweenFactor ) );
                mDirection = -mDirection;
            } else if ( tweenFactor < 0f ) {
                tweenFactor = -tweenFactor;
                tweenFactor -= Mathf.FloorToInt( tweenFactor );
                mDirection = -mDirection;
            }
        }

        if ( style == Style.Once && ( tweenFactor >= 1f || tweenFactor < 0f ) ) {
            tweenFactor = Mathf.Clamp01( tweenFactor );
            OnUpdate( tweenFactor, true );
            // Finishing only disables the component here, while NGUI's UITweener also fires its
            // onFinished callbacks.
            enabled = false;
        } else {
            OnUpdate( tweenFactor, false );
        }
    }

    public void ResetToBeginning() {
        mStarted = false;
        mDirection = 1f;
        tweenFactor = 0f;
        OnUpdate( tweenFactor, false );
    }

    protected abstract void OnUpdate( float factor, bool isFinished );
}
