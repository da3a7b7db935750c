using System;
using System.IO;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using UnityEngine;

namespace Jalrinor.Excel {
    /// <summary>
    /// A group of missions; download_urls lists the scenes of a downloadable group (empty when
    /// the group ships with the game).
    /// </summary>
    [Serializable]
    public class MissionGroup {
        [Column( IsPrimaryKey = true )]
        public int ID;
        public string name;
        public string download_urls;

        /// <summary>
        /// Downloaded when every listed file is present in the download folder.
        /// </summary>
        public bool isDownloaded() {
            if ( string.IsNullOrEmpty( download_urls ) ) {
                return true;
            }
            string[] urls = download_urls.Split( ',' );
            for ( int i = 0; i < urls.Length; i++ ) {
                string url = urls[i].Trim();
                if ( url.Length > 0 && !File.Exists( Path.Combine( Application.persistentDataPath, Path.GetFileName( url ) ) ) ) {
                    return false;
                }
            }
            return true;
        }
    }
}
