/*
 * Reads and writes named values in three ways: persisted ones through GetPref and SetPref over
 * PlayerPrefs, in-memory ones through GetKv and SetKv over a dictionary, and a few worked out on
 * read (the player_hp fallback, install day, unlocked mission count). Each setter reads the old
 * value first, stores the new one, then calls Notify, which hands key, old value, new value and
 * any messages to the callbacks registered for that key with the same value type. Persisted values
 * are limited to int, float, bool and string.
 */
using System;
using System.Collections.Generic;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The player's named values. Player values, statistics (st_*), tutorial flags and settings
    /// are kept in PlayerPrefs; one-game (og_*) and session (tmp_*) values live in memory. Every
    /// change tells the listeners of its key the old and new value.
    /// </summary>
    public class GameContext : Singleton<GameContext> {
        private const string KEY_INSTALL_DATE = "st_install_date";

        /// <summary>
        /// kv holds in-memory values as object; a read checks the stored type, so values of any
        /// type, enums included, can live here.
        /// </summary>
        private readonly Dictionary<string, object> kv = new Dictionary<string, object>();
        private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
        /// <summary>
        /// One lock guards both kv and listeners; callbacks are always run after it is released.
        /// </summary>
        private readonly object locker = new object();

        public string player_name {
            // Until a value is set, the default is returned and nothing is written to PlayerPrefs.
            get { return GetPref( "player_name", "Player" ); }
            set { SetPref( "player_name", value, "Player" ); }
        }

        public int player_level {
            get { return GetPref( "player_level", 1 ); }
            set { SetPref( "player_level", value, 1 ); }
        }

        /// <summary>
        /// The saved value, or the hp of the player's level row.
        /// </summary>
        public int player_hp {
            get {
                // The hp comes from the level data until a value has been saved; with no level row
                // it is 0.
                if ( PlayerPrefs.HasKey( "player_hp" ) ) {
                    return PlayerPrefs.GetInt( "player_hp" );
                }
                Levelup levelup = ShooterData.Instance.GetLevelup();
                return levelup != null ? levelup.hp : 0;
            }
            // The current hp is passed as the default, so listeners see the level-based value as
            // the old one when nothing was saved yet.
            set { SetPref( "player_hp", value, player_hp ); }
        }

        public string player_weapon1 {
            get { return GetPref( "player_weapon1", "Weapon_01" ); }
            set { SetPref( "player_weapon1", value, "Weapon_01" ); }
        }

        public string player_weapon2 {
            get { return GetPref( "player_weapon2", "Weapon_02" ); }
            set { SetPref( "player_weapon2", value, "Weapon_02" ); }
        }

        public string player_skill1 {
            get { return GetPref( "player_skill1", "Skill_01" ); }
            set { SetPref( "player_skill1", value, "Skill_01" ); }
        }

        public string player_skill2 {
            get { return GetPref( "player_skill2", "Skill_02" ); }
            set { SetPref( "player_skill2", value, "Skill_02" ); }
        }

        public string player_skill3 {
            get { return GetPref( "player_skill3", "Skill_03" ); }
            set { SetPref( "player_skill3", value, "Skill_03" ); }
        }

        public string player_skill_extra {
            get { return GetPref( "player_skill_extra", string.Empty ); }
            set { SetPref( "player_skill_extra", value, string.Empty ); }
        }

        public int player_skill1_extra {
            get { return GetPref( "player_skill1_extra", 0 ); }
            set { SetPref( "player_skill1_extra", value, 0 ); }
        }

        public int player_skill2_extra {
            get { return GetPref( "player_skill2_extra", 0 ); }
            set { SetPref( "player_skill2_extra", value, 0 ); }
        }

        public int player_skill3_extra {
            get { return GetPref( "player_skill3_extra", 0 ); }
            set { SetPref( "player_skill3_extra", value, 0 ); }
        }

        public int player_exp_tmp {
            get { return GetKv( "player_exp_tmp", 0 ); }
            set { SetKv( "player_exp_tmp", value ); }
        }

        public int player_money_tmp {
            get { return GetKv( "player_money_tmp", 0 ); }
            set { SetKv( "player_money_tmp", value ); }
        }

        public CombatantStateType playerState {
            // The enum is boxed in kv; GetKv's type check unboxes it back, and None is returned
            // when unset.
            get { return GetKv( "playerState", CombatantStateType.None ); }
            set { SetKv( "playerState", value ); }
        }

        public bool og_assault_used {
            get { return GetKv( "og_assault_used", false ); }
            set { SetKv( "og_assault_used", value ); }
        }

        public bool og_sniper_used {
            get { return GetKv( "og_sniper_used", false ); }
            set { SetKv( "og_sniper_used", value ); }
        }

        public bool og_win {
            get { return GetKv( "og_win", false ); }
            set { SetKv( "og_win", value ); }
        }

        public int og_shot_count {
            get { return GetKv( "og_shot_count", 0 ); }
            set { SetKv( "og_shot_count", value ); }
        }

        public int og_grenade_used {
            get { return GetKv( "og_grenade_used", 0 ); }
            set { SetKv( "og_grenade_used", value ); }
        }

        public int og_bomber_used {
            get { return GetKv( "og_bomber_used", 0 ); }
            set { SetKv( "og_bomber_used", value ); }
        }

        public int st_heal_intime {
            get { return GetPref( "st_heal_intime", 0 ); }
            set { SetPref( "st_heal_intime", value, 0 ); }
        }

        /// <summary>
        /// Whole days since the first run (the install date is saved on first read).
        /// </summary>
        public int st_install_day {
            get {
                DateTime today = DateTime.Now.Date;
                if ( !PlayerPrefs.HasKey( KEY_INSTALL_DATE ) ) {
                    // The first read stores today, so that day reports 0 and three calendar days
                    // later it reports 3; local dates are used, so the count turns at local
                    // midnight.
                    PlayerPrefs.SetString( KEY_INSTALL_DATE, today.ToString() );
                }
                return (int)( today - DateTime.Parse( PlayerPrefs.GetString( KEY_INSTALL_DATE ) ).Date ).TotalDays;
            }
        }

        /// <summary>
        /// The number of missions unlocked so far.
        /// </summary>
        public int st_mission_max {
            get {
                int count = 0;
                // Counted from the mission data on every read; nothing is stored.
                List<MissionInfo> missions = ShooterData.Instance.SelectAll<MissionInfo>();
                for ( int i = 0; i < missions.Count; i++ ) {
                    if ( !missions[i].is_locked ) {
                        count++;
                    }
                }
                return count;
            }
        }

        public int st_support_purchased {
            get { return GetPref( "st_support_purchased", 0 ); }
            set { SetPref( "st_support_purchased", value, 0 ); }
        }

        public int st_star_count {
            get { return GetPref( "st_star_count", 0 ); }
            set { SetPref( "st_star_count", value, 0 ); }
        }

        public bool tutorials_all {
            get { return GetPref( "tutorials_all", false ); }
            set { SetPref( "tutorials_all", value, false ); }
        }

        public bool tutorials_upgrade {
            get { return GetPref( "tutorials_upgrade", false ); }
            set { SetPref( "tutorials_upgrade", value, false ); }
        }

        public bool tutorials_mission {
            get { return GetPref( "tutorials_mission", false ); }
            set { SetPref( "tutorials_mission", value, false ); }
        }

        public bool tutorials_start {
            get { return GetPref( "tutorials_start", false ); }
            set { SetPref( "tutorials_start", value, false ); }
        }

        public bool setting_quest {
            get { return GetPref( "setting_quest", true ); }
            set { SetPref( "setting_quest", value, true ); }
        }

        public float setting_controll {
            // 0.5 is the neutral value for CameraAction.Rotate, which divides by it: 1.0 turns
            // twice as fast.
            get { return GetPref( "setting_controll", 0.5f ); }
            set { SetPref( "setting_controll", value, 0.5f ); }
        }

        public bool tmp_ad {
            get { return GetKv( "tmp_ad", false ); }
            set { SetKv( "tmp_ad", value ); }
        }

        public bool tmp_failed_showed {
            get { return GetKv( "tmp_failed_showed", false ); }
            set { SetKv( "tmp_failed_showed", value ); }
        }

        public bool tmp_energy_free {
            get { return GetKv( "tmp_energy_free", false ); }
            set { SetKv( "tmp_energy_free", value ); }
        }

        public int tmp_failed {
            get { return GetKv( "tmp_failed", 0 ); }
            set { SetKv( "tmp_failed", value ); }
        }

        public string tmp_current_mission {
            // The type is named because a null default cannot tell the compiler what T is.
            get { return GetKv<string>( "tmp_current_mission", null ); }
            set { SetKv( "tmp_current_mission", value ); }
        }

        public string tmp_open_type {
            get { return GetKv<string>( "tmp_open_type", null ); }
            set { SetKv( "tmp_open_type", value ); }
        }

        public string tmp_buy_type {
            get { return GetKv<string>( "tmp_buy_type", null ); }
            set { SetKv( "tmp_buy_type", value ); }
        }

        /// <summary>
        /// The in-memory value of key, or default(T) when it has none of type T.
        /// </summary>
        public T GetKv<T>( string key ) {
            // default(T) also comes back when the key holds a value of another type.
            return GetKv( key, default( T ) );
        }

        public void SetKv<T>( string key, T value ) {
            T oldValue;
            lock ( locker ) {
                // The old value is read and the new one stored under one lock, so each caller's
                // old value is the one it actually replaced.
                oldValue = GetKv( key, default( T ) );
                kv[key] = value;
            }
            // Listeners are told after the lock is released, so a slow callback does not hold up
            // other threads' reads and writes.
            Notify( key, oldValue, value, null );
        }

        public void SetKv<T>( string key, Func<T, T> update ) {
            T oldValue;
            T value;
            lock ( locker ) {
                oldValue = GetKv( key, default( T ) );
                // e.g. SetKv<int>("og_shot_count", n => n + 1) turns 4 into 5 with no other SetKv
                // slipping in between; the update runs inside the lock, so a long update delays
                // every other access.
                value = update( oldValue );
                kv[key] = value;
            }
            Notify( key, oldValue, value, null );
        }

        /// <summary>
        /// Sets key to value and tells the listeners the given old value and messages.
        /// </summary>
        public void SetKv<T>( string key, T value, T oldValue, params object[] messages ) {
            // The given oldValue is passed to listeners as is and is never compared with what was
            // stored.
            lock ( locker ) {
                kv[key] = value;
            }
            Notify( key, oldValue, value, messages );
        }

        public void RegisterKvListener<T>( string key, Action<string, T, T, object[]> callback ) {
            lock ( locker ) {
                List<Delegate> list;
                // A list is made on the first registration for a key and left in place when it
                // empties.
                if ( !listeners.TryGetValue( key, out list ) ) {
                    list = new List<Delegate>();
                    listeners[key] = list;
                }
                // Registering the same callback twice makes it fire twice; one Unregister removes
                // one copy.
                list.Add( callback );
            }
        }

        public void UnregisterKvListener<T>( string key, Action<string, T, T, object[]> callback ) {
            lock ( locker ) {
                List<Delegate> list;
                if ( listeners.TryGetValue( key, out list ) ) {
                    list.Remove( callback );
                }
            }
        }

        public T GetKvPref<T>( string key ) {
            // Reads PlayerPrefs directly, not kv; an unset key gives default(T), and a type other
            // than int, float, bool or string throws.
            return ReadPref( key, default( T ) );
        }

        public void SetKvPref<T>( string key, T value ) {
            WritePref( key, value );
        }

        private T GetKv<T>( string key, T defaultValue ) {
            lock ( locker ) {
                object value;
                // A stored value of another type counts as missing, e.g. an int read as float
                // gives the default.
                if ( kv.TryGetValue( key, out value ) && value is T ) {
                    return (T)value;
                }
                return defaultValue;
            }
        }

        private T GetPref<T>( string key, T defaultValue ) {
            return ReadPref( key, defaultValue );
        }

        private void SetPref<T>( string key, T value, T defaultValue ) {
            // The old value is read before the write so listeners get what was replaced; when the
            // key is unset, that is the given default.
            T oldValue = ReadPref( key, defaultValue );
            WritePref( key, value );
            Notify( key, oldValue, value, null );
        }

        private void Notify<T>( string key, T oldValue, T newValue, object[] messages ) {
            Delegate[] snapshot;
            lock ( locker ) {
                List<Delegate> list;
                if ( !listeners.TryGetValue( key, out list ) || list.Count == 0 ) {
                    return;
                }
                // Callbacks run on a copy of the list, so they may register or unregister during
                // notification.
                snapshot = list.ToArray();
            }
            for ( int i = 0; i < snapshot.Length; i++ ) {
                // Only callbacks registered with the same T are called; one registered as float on
                // an int key is skipped silently.
                Action<string, T, T, object[]> callback = snapshot[i] as Action<string, T, T, object[]>;
                if ( callback != null ) {
                    callback( key, oldValue, newValue, messages );
                }
            }
        }

        private static T ReadPref<T>( string key, T defaultValue ) {
            if ( !PlayerPrefs.HasKey( key ) ) {
                return defaultValue;
            }
            object value;
            if ( typeof( T ) == typeof( int ) ) {
                value = PlayerPrefs.GetInt( key );
            } else if ( typeof( T ) == typeof( float ) ) {
                value = PlayerPrefs.GetFloat( key );
            } else if ( typeof( T ) == typeof( bool ) ) {
                // Bools are stored as ints, 1 for true, and any non-zero value reads back as true.
                value = PlayerPrefs.GetInt( key ) != 0;
            } else if ( typeof( T ) == typeof( string ) ) {
                value = PlayerPrefs.GetString( key );
            } else {
                throw new NotSupportedException( "GameContext keeps int, float, bool and string values, not " + typeof( T ).Name );
            }
            // The boxed value already has type T here, so the cast unboxes exactly.
            return (T)value;
        }

        private static void WritePref<T>( string key, T value ) {
            object boxed = value;
            // Dispatch goes by the runtime value, so T itself is used only in the error message.
            if ( boxed is int ) {
                PlayerPrefs.SetInt( key, (int)boxed );
            } else if ( boxed is float ) {
                PlayerPrefs.SetFloat( key, (float)boxed );
            } else if ( boxed is bool ) {
                PlayerPrefs.SetInt( key, (bool)boxed ? 1 : 0 );
            } else if ( boxed == null || boxed is string ) {
                // A null string is saved as empty, so it reads back as "" rather than null.
                PlayerPrefs.SetString( key, (string)boxed ?? string.Empty );
            } else {
                throw new NotSupportedException( "GameContext keeps int, float, bool and string values, not " + typeof( T ).Name );
            }
        }
    }
}
