using System;

namespace Jalrinor.Cs {
    public static class StringUtils {
        /// <summary>
        /// Time left from currentTimeMs to endTimeMs as "HH:MM:SS", with "Nd " in front when a day
        /// or more is left; "00:00:00" once the end has passed.
        /// </summary>
        public static string ToCountDown( long endTimeMs, long currentTimeMs ) {
            long left = Math.Max( 0L, endTimeMs - currentTimeMs ) / 1000;
            long days = left / 86400;
            long hours = left / 3600 % 24;
            long minutes = left / 60 % 60;
            long seconds = left % 60;
            string clock = string.Format( "{0:00}:{1:00}:{2:00}", hours, minutes, seconds );
            return days > 0 ? days + "d " + clock : clock;
        }
    }
}
