using System.Globalization;

namespace Jalrinor.Cs {
    public static class StringExtensions {
        /// <summary>
        /// A number written as a float ("3.0") rewritten as its whole part ("3"); text that is not
        /// a number comes back unchanged.
        /// </summary>
        public static string FloatStrToIntStr( this string s ) {
            double value;
            if ( s != null && double.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ) {
                return ( (long)value ).ToString( CultureInfo.InvariantCulture );
            }
            return s;
        }
    }
}
