// Stand-in for Unity's Debug: log lines go to standard error.
using System;

namespace UnityEngine {
    public static class Debug {
        public static void Log( object message ) {
            Write( "", message );
        }

        public static void LogError( object message ) {
            // Unity tags errors by log type, not this prefix.
            Write( "Error: ", message );
        }

        public static void LogException( Exception exception ) {
            Write( "", exception );
        }

        static void Write( string prefix, object message ) {
            Console.Error.WriteLine( "[Unity] " + prefix + ( message == null ? "Null" : message.ToString() ) );
        }
    }
}
