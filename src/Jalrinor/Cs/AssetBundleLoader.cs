using System.Collections.Generic;
using Jalrinor.Excel;
using Jalrinor.Net;

namespace Jalrinor.Cs {
    /// <summary>
    /// Maps a scene to the asset bundle file that holds it (a mission group's download url naming
    /// the scene); null when the scene ships with the game.
    /// </summary>
    public class AssetBundleLoader {
        public static readonly AssetBundleLoader Instance = new AssetBundleLoader();

        public string GetAssetBundleNameWithExt( string sceneName ) {
            List<MissionGroup> groups = ShooterData.Instance.SelectAll<MissionGroup>();
            for ( int i = 0; i < groups.Count; i++ ) {
                if ( string.IsNullOrEmpty( groups[i].download_urls ) ) {
                    continue;
                }
                foreach ( string url in groups[i].download_urls.Split( ',' ) ) {
                    if ( url.Trim().Length > 0 && DownloadManager.GetFileName( url.Trim() ).Contains( sceneName ) ) {
                        return DownloadManager.GetFileNameWithExt( url.Trim() );
                    }
                }
            }
            return null;
        }
    }
}
