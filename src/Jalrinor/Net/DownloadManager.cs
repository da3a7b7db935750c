/*
 * Maps a URL to a local path under the persistent data folder: the query string is dropped and the
 * last path segment is kept.
 */
using System.IO;
using UnityEngine;

namespace Jalrinor.Net {
    /// <summary>
    /// Where downloaded assets live: DIR + GetFileNameWithExt(url).
    /// </summary>
    public static class DownloadManager {
        public static string DIR {
            get { return Application.persistentDataPath + "/"; }
        }

        public static string GetFileNameWithExt( string url ) {
            // For example, "a/b.png?v=2" gives "b.png", and GetFileName gives "b".
            int query = url.IndexOf( '?' );
            return Path.GetFileName( query >= 0 ? url.Substring( 0, query ) : url );
        }

        public static string GetFileName( string url ) {
            return Path.GetFileNameWithoutExtension( GetFileNameWithExt( url ) );
        }
    }
}
