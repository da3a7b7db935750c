using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Shared tuning values. Setting startShake shakes the camera by shakeScale on the next frame;
    /// timeScale is Unity's time scale (0 while paused).
    /// </summary>
    public class ShooterGameTricker : SingletonScript<ShooterGameTricker> {
        public float shakeScale = 0.03f;
        public bool startShake;
        public float idleTime;
        public float sniperOutTime = 0.5f;
        public float changeLegTime = 0.3f;
        public float changeLegRotateTime = 0.2f;

        public float timeScale {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }

        public void Update() {
            if ( startShake ) {
                startShake = false;
                SingletonScript<CameraAction>.Instance.Shake( shakeScale );
            }
        }
    }
}
