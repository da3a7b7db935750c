/*
 * Drives one camera from shared state: euler holds the wanted view angles, Clamp keeps them within
 * the current cover's range for the active mode, and Apply builds the final rotation from euler, a
 * fading shake and a decaying recoil, placing the camera at the pose's mount. SetBlindageInfo,
 * SetCurrentAction, Rotate and Recoil re-clamp or reapply at once; LateUpdate decays shake and
 * recoil each frame and applies again.
 */
using System;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The player camera: follows the cover pose's camera mount, turns within the cover's angle
    /// ranges for the current mode (idle, aim, sniper), zooms per mode, kicks on recoil and shakes.
    /// </summary>
    public class CameraAction : SingletonScript<CameraAction> {
        public float idleFieldOfView = 60f;
        public float aimFieldOfView = 40f;
        public float sniperFieldOfView = 15f;
        // Degrees turned per unit of Rotate offset at the default sensitivity (setting_controll 0.5).
        public float rotateSpeed = 90f;
        public float shakeTime = 0.3f;

        public Camera theCamera;
        public AbsSoldierController.AnimInfo animInfo;
        public AbsBlindage.BlindageInfo blindageInfo;
        public float acc;
        public Vector3 euler;
        public float shakeValue;
        private float shakeLeft;
        private float recoil;
        private ICameraAction action;

        public ICameraAction currentAction {
            get { return action; }
        }

        public virtual void Awake() {
            // Falls back to an object named "PlayerCamera", then to a new Camera, so theCamera is
            // never null after Awake.
            theCamera = GetComponent<Camera>();
            if ( theCamera == null ) {
                theCamera = GameObjectPool.Instance.FindComponent<Camera>( "PlayerCamera" );
            }
            if ( theCamera == null ) {
                theCamera = gameObject.AddComponent<Camera>();
            }
            // Starting from the camera's current angles keeps the first Apply from snapping the
            // view.
            euler = theCamera.transform.eulerAngles;
            action = new IdleAction();
        }

        public void SetAnimInfo( AbsSoldierController.AnimInfo animInfo ) {
            this.animInfo = animInfo;
        }

        public void SetBlindageInfo( AbsBlindage.BlindageInfo info ) {
            blindageInfo = info;
            // A new cover may have tighter ranges, so the current angles are clamped again.
            euler = Clamp( euler );
        }

        public void SetAcc( float acc ) {
            this.acc = acc;
        }

        /// <summary>
        /// Switches mode; with a point, the view turns to centre on it (within the mode's ranges).
        /// </summary>
        public void SetCurrentAction( Type actionType, params object[] messages ) {
            // actionType needs a public parameterless constructor and must implement
            // ICameraAction, or this throws.
            action = (ICameraAction)Activator.CreateInstance( actionType );
            theCamera.fieldOfView = action is SniperAction ? sniperFieldOfView : action is AimAction ? aimFieldOfView : idleFieldOfView;
            if ( messages.Length > 0 && messages[0] is Vector3 ) {
                Vector3 dir = (Vector3)messages[0] - theCamera.transform.position;
                if ( dir != Vector3.zero ) {
                    // LookRotation angles come back as 0..360 degrees; Clamp turns them into
                    // signed ones before applying the ranges.
                    euler = Quaternion.LookRotation( dir ).eulerAngles;
                }
            }
            euler = Clamp( euler );
            Apply();
        }

        public bool IsCameraAction( Type actionType ) {
            return action != null && action.GetType() == actionType;
        }

        public void Rotate( Vector3 offset, float t ) {
            // e.g. offset (0,1,0), t 0.02, setting_controll 0.5: 1 × 90 × 0.02 × 1 = 1.8 degrees;
            // a setting of 1.0 doubles it to 3.6.
            euler = Clamp( euler + offset * rotateSpeed * t * GameContext.Instance.setting_controll / 0.5f );
            Apply();
        }

        /// <summary>
        /// Kicks the view up; a more accurate gun (acc towards 100) kicks less.
        /// </summary>
        // A kick up of amount degrees for a gun of no accuracy that wears off within shakeTime.
        public void Recoil( float amount ) {
            // e.g. amount 2 at acc 40 adds 2 × 60 / 100 = 1.2 degrees; acc 100 or above adds
            // nothing, and the total is capped at 3.
            recoil = Mathf.Min( recoil + amount * Mathf.Max( 0, 100 - acc ) / 100f, 3f );
            Apply();
        }

        public void Shake( float value ) {
            shakeValue = value;
            shakeLeft = shakeTime;
        }

        void LateUpdate() {
            var tricker = SingletonScript<ShooterGameTricker>.Instance;
            if ( tricker.startShake ) {
                // The flag is cleared so that one request starts one shake.
                tricker.startShake = false;
                Shake( tricker.shakeScale );
            }
            shakeLeft = Mathf.Max( 0, shakeLeft - Time.deltaTime );
            // Recoil falls by 3 / shakeTime degrees per second, so even the 3-degree cap is gone
            // after shakeTime.
            recoil = Mathf.Max( 0, recoil - Time.deltaTime * 3f / shakeTime );
            Apply();
        }

        private void Apply() {
            if ( animInfo != null && animInfo.cameraTrans != null ) {
                theCamera.transform.position = animInfo.cameraTrans.position;
            }
            Vector3 shake = Vector3.zero;
            if ( shakeLeft > 0 ) {
                // The amplitude fades linearly: shakeValue 0.5 with 0.15 of 0.3 s left gives up to
                // 2.5 degrees.
                shake = UnityEngine.Random.insideUnitSphere * shakeValue * shakeLeft / shakeTime * 10f;
            }
            // Recoil is subtracted from x because a lower x angle tilts the camera up.
            theCamera.transform.rotation = Quaternion.Euler( euler + shake + new Vector3( -recoil, 0, 0 ) );
        }

        private Vector3 Clamp( Vector3 e ) {
            e.x = Normalize( e.x );
            e.y = Normalize( e.y );
            e.z = 0;
            if ( blindageInfo == null ) {
                return e;
            }
            Vector2 xRange = blindageInfo.idleEulerXRange;
            Vector2 yRange = blindageInfo.idleEulerYRange;
            if ( action is SniperAction ) {
                xRange = blindageInfo.sniperEulerXRange;
                yRange = blindageInfo.sniperEulerYRange;
            } else if ( action is AimAction ) {
                xRange = blindageInfo.aimEulerXRange;
                yRange = blindageInfo.aimEulerYRange;
            }
            // A range left at (0,0) means that axis is not limited.
            if ( xRange != Vector2.zero ) {
                e.x = Mathf.Clamp( e.x, xRange.x, xRange.y );
            }
            if ( yRange != Vector2.zero ) {
                e.y = Mathf.Clamp( e.y, yRange.x, yRange.y );
            }
            return e;
        }

        private static float Normalize( float angle ) {
            angle = Mathf.Repeat( angle, 360f );
            // e.g. 350 becomes -10 and 370 becomes 10, so ranges are in signed degrees.
            return angle > 180f ? angle - 360f : angle;
        }
    }
}
