using System;
using System.Collections.Generic;
using Jalrinor.Achievements;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// Daily login bonus over the DailyRewardInfo rows (one a day, in row order). Each new
    /// calendar day reaches one more day; a reached day can be claimed once. When every day has
    /// been claimed, the next day starts the series again. Kept in PlayerPrefs.
    /// </summary>
    public class ShooterDailyBonus : AbsDailyBonusEvent {
        public const string KEY_BONUS_DATE = "KEY_DAILY_BONUS_DATE";
        public const string KEY_BONUS_DAYS = "KEY_DAILY_BONUS_DAYS";
        public const string KEY_BONUS_REWARDED = "KEY_DAILY_BONUS_REWARDED";

        private static readonly ShooterDailyBonus instance = new ShooterDailyBonus();

        public static ShooterDailyBonus Instance {
            get { return instance; }
        }

        public bool IsAvailable() {
            return GetAvailableDayCount() > 0;
        }

        /// <summary>
        /// The first claimable day (from 0), or -1 when none is.
        /// </summary>
        public int GetAvailableDay() {
            int count = Rows().Count;
            for ( int i = 0; i < count; i++ ) {
                if ( GetDailyState( i ) == DailyState.REWARDED ) {
                    return i;
                }
            }
            return -1;
        }

        public int GetAvailableDayCount() {
            int available = 0;
            int count = Rows().Count;
            for ( int i = 0; i < count; i++ ) {
                if ( GetDailyState( i ) == DailyState.REWARDED ) {
                    available++;
                }
            }
            return available;
        }

        public DailyState GetDailyState( int dayIndex ) {
            Refresh();
            if ( dayIndex >= PlayerPrefs.GetInt( KEY_BONUS_DAYS, 0 ) ) {
                return DailyState.UNUNLOCKED;
            }
            return Rewarded().Contains( dayIndex ) ? DailyState.UNREWARDED : DailyState.REWARDED;
        }

        /// <summary>
        /// Grants the reward of a claimable day and marks it claimed; other days are left as
        /// they are.
        /// </summary>
        public void Reward( int dayIndex ) {
            if ( GetDailyState( dayIndex ) != DailyState.REWARDED ) {
                return;
            }
            List<int> rewarded = Rewarded();
            rewarded.Add( dayIndex );
            PlayerPrefs.SetString( KEY_BONUS_REWARDED, string.Join( ",", rewarded ) );
            DailyRewardInfo info = Rows()[dayIndex];
            ShooterData.Instance.UpdateItemInfo( "Reward", info.reward_item, info.reward_count, true, true );
            EventManager.Instance.Post( info );
        }

        // Counts a new calendar day once.
        private void Refresh() {
            DateTime today = GetToday();
            DateTime date = DateTime.Parse( PlayerPrefs.GetString( KEY_BONUS_DATE, GetYestoday().ToString() ) );
            if ( ( today - date ).TotalDays < 0.99f ) {
                return;
            }
            List<DailyRewardInfo> rows = Rows();
            int days = PlayerPrefs.GetInt( KEY_BONUS_DAYS, 0 );
            if ( days >= rows.Count && Rewarded().Count >= rows.Count ) {
                days = 0;
                PlayerPrefs.SetString( KEY_BONUS_REWARDED, string.Empty );
            }
            days = Math.Min( days + 1, rows.Count );
            PlayerPrefs.SetString( KEY_BONUS_DATE, today.ToString() );
            PlayerPrefs.SetInt( KEY_BONUS_DAYS, days );
            if ( days > 0 ) {
                EventManager.Instance.Post( rows[days - 1] );
            }
        }

        private List<int> Rewarded() {
            List<int> rs = new List<int>();
            string[] saved = PlayerPrefs.GetString( KEY_BONUS_REWARDED, string.Empty ).Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
            for ( int i = 0; i < saved.Length; i++ ) {
                rs.Add( int.Parse( saved[i] ) );
            }
            return rs;
        }

        private static List<DailyRewardInfo> Rows() {
            return ShooterData.Instance.SelectAll<DailyRewardInfo>();
        }
    }
}
