using System;
using Jalrinor.Achievements;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Rewarded-video manager: a ready state the ad SDK updates, and a watch count per key kept
    /// in PlayerPrefs (GetMaxCount -1 means no limit). Reward() finishes the current video.
    /// </summary>
    public abstract class AbsVideoAds<T> where T : AbsVideoAds<T>, new() {
        public const string KEY_VIDEO_DATE = "KEY_VIDEO_DATE";

        private static T instance;

        public static T Instance {
            get {
                if ( instance == null ) {
                    instance = new T();
                }
                return instance;
            }
        }

        public bool ready { get; private set; }
        public string currentId { get; set; }

        public virtual void VideoReady() {
            ready = true;
        }

        public virtual void VideoUnready() {
            ready = false;
        }

        public abstract void ShowVideo( string id );

        public virtual int GetCurrentCount( string key ) {
            // The counts start again when the day changes, as the daily challenges do.
            DateTime today = AbsDailyBonusEvent.GetToday();
            if ( ( today - DateTime.Parse( PlayerPrefs.GetString( KEY_VIDEO_DATE, AbsDailyBonusEvent.GetYestoday().ToString() ) ) ).TotalDays >= 0.99f ) {
                PlayerPrefs.SetString( KEY_VIDEO_DATE, today.ToString() );
                Reset();
            }
            return PlayerPrefs.GetInt( "video_count_" + key, 0 );
        }

        public virtual void SetCurrentCount( string key, int count ) {
            PlayerPrefs.SetInt( "video_count_" + key, count );
        }

        public abstract int GetMaxCount( string key );

        public abstract void Reset();

        public abstract void Reward( string key );

        public void Reward() {
            Reward( currentId );
        }
    }
}
