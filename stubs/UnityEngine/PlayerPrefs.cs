// Stand-in for Unity's PlayerPrefs: typed key values kept in one JSON file under Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public class PlayerPrefs {
        const string FileName = "playerprefs.json";

        // Values are stored with a type prefix: "s:" string, "i:" int, "f:" float.
        static Dictionary<string, string> cache;

        static Dictionary<string, string> Values {
            get {
                if ( cache == null ) {
                    cache = Read();
                }
                return cache;
            }
        }

        static string FilePath {
            get { return Path.Combine( Application.persistentDataPath, FileName ); }
        }

        static Dictionary<string, string> Read() {
            string path = FilePath;
            if ( !File.Exists( path ) ) {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( path ) ) ?? new Dictionary<string, string>();
        }

        public static void Save() {
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText( temp, JsonSerializer.Serialize( Values ) );
            File.Move( temp, path, true );
        }

        internal static void DropCache() {
            cache = null;
        }

        static bool TryGet( string key, char kind, out string value ) {
            if ( Values.TryGetValue( key, out string stored ) && stored.Length >= 2 && stored[0] == kind ) {
                value = stored.Substring( 2 );
                return true;
            }
            value = null;
            return false;
        }

        static void Set( string key, char kind, string value ) {
            Values[key] = kind + ":" + value;
            Save();
        }

        public static string GetString( string key, string defaultValue ) {
            return TryGet( key, 's', out string value ) ? value : defaultValue;
        }

        public static string GetString( string key ) {
            return GetString( key, "" );
        }

        public static void SetString( string key, string value ) {
            Set( key, 's', value ?? "" );
        }

        public static int GetInt( string key, int defaultValue ) {
            return TryGet( key, 'i', out string value ) ? int.Parse( value, CultureInfo.InvariantCulture ) : defaultValue;
        }

        public static int GetInt( string key ) {
            return GetInt( key, 0 );
        }

        public static void SetInt( string key, int value ) {
            Set( key, 'i', value.ToString( CultureInfo.InvariantCulture ) );
        }

        public static float GetFloat( string key, float defaultValue ) {
            return TryGet( key, 'f', out string value ) ? float.Parse( value, CultureInfo.InvariantCulture ) : defaultValue;
        }

        public static float GetFloat( string key ) {
            return GetFloat( key, 0f );
        }

        public static void SetFloat( string key, float value ) {
            Set( key, 'f', value.ToString( "R", CultureInfo.InvariantCulture ) );
        }

        public static bool HasKey( string key ) {
            return Values.ContainsKey( key );
        }

        public static void DeleteAll() {
            Values.Clear();
            Save();
        }
    }
}
