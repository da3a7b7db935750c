// Stand-in for the ad SDK's native side: a hidden object that completes the requested videos on the next frame, or when a scene load removes it (the video plays over the app).
using UnityEngine;

internal sealed class AdDispatcher : MonoBehaviour {
    internal int videos;

    void Update() {
        for ( ; videos > 0; videos-- ) {
            AdVedioCallBack.Instance.OnVideoCompleted();
        }
    }

    void OnDestroy() {
        Update();
    }
}
