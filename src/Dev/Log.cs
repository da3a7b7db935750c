using System;
using UnityEngine;

namespace Dev {
    public static class Log {
        /// <summary>
        /// Logs a caught exception with its stack trace.
        /// </summary>
        public static void E( Exception e ) {
            Debug.LogError( e );
        }
    }
}
