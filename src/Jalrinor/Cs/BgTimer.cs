/*
 * Keeps one timer per session string in memory and in PlayerPrefs: AddItem and RemoveItem change
 * the dictionary, save it and post the item, and Update removes each item whose UTC deadline has
 * passed, which posts it again. The dictionary is loaded from PlayerPrefs on first use of Items,
 * so timers from an earlier run expire normally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalrinor.Events;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Background timers by session, each with a UTC deadline, kept in PlayerPrefs so they run on
    /// across restarts. A timer is posted through EventManager when it is added, removed, or
    /// reaches its deadline (then it is removed).
    /// </summary>
    public class BgTimer : MonoBehaviour {
        public const string KEY_TIMERS = "KEY_BG_TIMERS";

        public class BgTimerItem {
            public string session;
            public DateTime time;
        }

        private Dictionary<string, BgTimerItem> items;

        public BgTimerItem GetItem( string session ) {
            BgTimerItem item;
            Items.TryGetValue( session, out item );
            return item;
        }

        /// <summary>
        /// Starts (or restarts) the timer of session, due after duration.
        /// </summary>
        public BgTimerItem AddItem( string session, TimeSpan duration ) {
            BgTimerItem item = new BgTimerItem();
            item.session = session;
            item.time = DateTime.UtcNow + duration;
            // A second AddItem for the same session replaces the earlier timer.
            Items[session] = item;
            Save();
            EventManager.Instance.Post( item );
            return item;
        }

        public void RemoveItem( BgTimerItem item ) {
            BgTimerItem current;
            // Removes only when the stored item is this very instance, so an older item for a
            // session that was since restarted leaves the new timer alone.
            if ( item != null && Items.TryGetValue( item.session, out current ) && current == item ) {
                Items.Remove( item.session );
                Save();
                EventManager.Instance.Post( item );
            }
        }

        void Update() {
            DateTime now = DateTime.UtcNow;
            // Due items are collected first because RemoveItem changes the dictionary, which
            // cannot happen while it is being enumerated.
            List<BgTimerItem> due = new List<BgTimerItem>();
            foreach ( BgTimerItem item in Items.Values ) {
                if ( item.time <= now ) {
                    due.Add( item );
                }
            }
            for ( int i = 0; i < due.Count; i++ ) {
                RemoveItem( due[i] );
            }
        }

        private Dictionary<string, BgTimerItem> Items {
            get {
                if ( items == null ) {
                    items = new Dictionary<string, BgTimerItem>();
                    string saved = PlayerPrefs.GetString( KEY_TIMERS, string.Empty );
                    // The saved form is session|ticks entries joined by ';', e.g. "a|100;b|200".
                    string[] entries = saved.Split( new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
                    for ( int i = 0; i < entries.Length; i++ ) {
                        // The last '|' splits, so a session name may contain '|'; it must not
                        // contain ';'.
                        int bar = entries[i].LastIndexOf( '|' );
                        BgTimerItem item = new BgTimerItem();
                        item.session = entries[i].Substring( 0, bar );
                        item.time = new DateTime( long.Parse( entries[i].Substring( bar + 1 ), CultureInfo.InvariantCulture ), DateTimeKind.Utc );
                        items[item.session] = item;
                    }
                }
                return items;
            }
        }

        private void Save() {
            List<string> entries = new List<string>();
            foreach ( BgTimerItem item in Items.Values ) {
                entries.Add( item.session + "|" + item.time.Ticks.ToString( CultureInfo.InvariantCulture ) );
            }
            PlayerPrefs.SetString( KEY_TIMERS, string.Join( ";", entries ) );
        }
    }
}
