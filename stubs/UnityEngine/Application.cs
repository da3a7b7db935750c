// Stand-in for Unity's Application: the loaded level (built by Engine.sceneBuilder), quitting and the data folder.
using System.IO;

namespace UnityEngine {
    public static class Application {
        public static string loadedLevelName { get; internal set; } = "";

        // Loads the named scene at the end of the current frame (before the next one outside a frame).
        public static void LoadLevel( string name ) {
            Engine.LoadLevel( name );
        }

        public static void Quit() {
            Engine.quit = true;
        }

        // The folder named by SHOOTER_DATA_DIR, else "shooter" in the temp folder; created if missing.
        public static string persistentDataPath {
            get {
                string dir = System.Environment.GetEnvironmentVariable( "SHOOTER_DATA_DIR" );
                if ( string.IsNullOrEmpty( dir ) ) {
                    dir = Path.Combine( Path.GetTempPath(), "shooter" );
                }
                Directory.CreateDirectory( dir );
                return dir;
            }
        }
    }
}
