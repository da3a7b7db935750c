using System;
using UnityEngine;

namespace Host {
    /// <summary>
    /// Opens a scene and plays it from typed input: tap NAME, press NAME, release NAME, drag DX DY,
    /// wait SECONDS, back, type NAME TEXT; prints the UI state and the labels that changed after each line.
    /// </summary>
    public static class Program {
        public static int Main( string[] args ) {
            if ( args.Length == 0 ) {
                Console.Error.WriteLine( "usage: host SCENE [MISSION_ID]" );
                return 2;
            }
            Scenes.Open( args[0], args.Length > 1 ? args[1] : null );
            Console.Write( Scenes.Report() );
            string line;
            while ( !Engine.quit && ( line = Console.ReadLine() ) != null ) {
                if ( line.Trim().Length == 0 ) {
                    continue;
                }
                try {
                    Scenes.Command( line );
                } catch ( Exception e ) {
                    Console.WriteLine( "error: " + e.Message );
                }
                Console.Write( Scenes.Report() );
            }
            if ( Engine.quit ) {
                Console.WriteLine( "quit" );
            }
            return 0;
        }
    }
}
