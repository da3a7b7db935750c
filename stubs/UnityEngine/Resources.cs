// Stand-in for Unity's Resources: registered prefabs and text assets from a Resources folder; every scene object of a type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class Resources {
        static readonly string[] extensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };

        // SHOOTER_RESOURCES_DIR if set, else "Resources" beside the program.
        static string Folder {
            get {
                string dir = Environment.GetEnvironmentVariable( "SHOOTER_RESOURCES_DIR" );
                return string.IsNullOrEmpty( dir ) ? Path.Combine( AppContext.BaseDirectory, "Resources" ) : dir;
            }
        }

        // A prefab registered for path, else a TextAsset from a file path + a text extension; null when neither exists.
        public static Object Load( string path ) {
            GameObject prefab = Engine.FindPrefab( path );
            if ( (object)prefab != null ) {
                return prefab;
            }
            string basePath = Path.Combine( Folder, path.Replace( '/', Path.DirectorySeparatorChar ) );
            foreach ( string ext in extensions ) {
                string file = basePath + ext;
                if ( File.Exists( file ) ) {
                    return new TextAsset( Path.GetFileName( path ), File.ReadAllText( file ) );
                }
            }
            return null;
        }

        public static T Load<T>( string path ) where T : Object {
            return Load( path ) as T;
        }

        public static AsyncOperation UnloadUnusedAssets() {
            GC.Collect();
            return new AsyncOperation();
        }

        // Every scene GameObject or component of type T, active or not.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            var found = new List<T>();
            foreach ( GameObject go in Engine.SceneObjects() ) {
                if ( go.destroyed ) {
                    continue;
                }
                if ( go is T self ) {
                    found.Add( self );
                }
                foreach ( Component c in go.components ) {
                    if ( c is T t && !c.destroyed ) {
                        found.Add( t );
                    }
                }
            }
            return found.ToArray();
        }
    }
}
