using System;

namespace Jalrinor.Achievements {
    /// <summary>
    /// Base of daily-bonus logic: the calendar days it counts by and the state of a bonus day.
    /// </summary>
    public abstract class AbsDailyBonusEvent {
        /// <summary>
        /// REWARDED: claimable now; UNREWARDED: claimed; UNUNLOCKED: not reached yet.
        /// </summary>
        public enum DailyState {
            REWARDED,
            UNREWARDED,
            UNUNLOCKED
        }

        public static DateTime GetToday() {
            return DateTime.Now.Date;
        }

        public static DateTime GetYestoday() {
            return GetToday().AddDays( -1 );
        }
    }
}
