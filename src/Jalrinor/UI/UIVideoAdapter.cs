/*
 * Reflects the rewarded-video state for one key. On Start and on every ShooterVideoAds event, it
 * greys the button when unavailable and rewrites the count. Taps play the key's video only while
 * it is available.
 */
using Jalrinor.Events;
using UnityEngine;

namespace Jalrinor.UI {
    // A rewarded-video button: key picks the reward and its counter; greyed once the key's limit is reached.
    public class UIVideoAdapter : MonoBehaviour {
        public string key;
        public UILabel count;

        void Start() {
            GetComponent<NGUIClick>().onClick += OnClick;
            EventManager.Instance.Register<ShooterVideoAds>( OnVideoAds );
            // Called once directly so the button is correct before any event arrives.
            OnVideoAds( ShooterVideoAds.Instance );
        }

        void OnDestroy() {
            // Unregistered so that later events don't reach a destroyed component.
            EventManager.Instance.Unregister<ShooterVideoAds>( OnVideoAds );
        }

        public void OnVideoAds( ShooterVideoAds ads ) {
            int max = ads.GetMaxCount( key );
            int current = ads.GetCurrentCount( key );
            GetComponent<UISprite>().color = IsAvailable( ads ) ? Color.white : Color.gray;
            // With no limit only the count shows, e.g. 4; with a max of 5 it shows 4/5.
            NGUIRes.SetText( count, max == ShooterVideoAds.UNLIMIT ? current.ToString() : current + "/" + max );
        }

        private bool IsAvailable( ShooterVideoAds ads ) {
            int max = ads.GetMaxCount( key );
            // Available when the key is enabled and, unless the limit is UNLIMIT, fewer than max
            // videos have been counted.
            return ads.IsKeyAvailable( key ) && ( max == ShooterVideoAds.UNLIMIT || ads.GetCurrentCount( key ) < max );
        }

        private void OnClick( GameObject go, object obj ) {
            if ( IsAvailable( ShooterVideoAds.Instance ) ) {
                ShooterVideoAds.Instance.ShowVideo( key );
            }
        }
    }
}
