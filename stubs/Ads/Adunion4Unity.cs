// Stand-in for the Adunion4Unity ad SDK bridge: records each ad request; a rewarded video counts as watched next frame.
using System.Collections.Generic;
using UnityEngine;

public class Adunion4Unity {
    public static Adunion4Unity Instance { get; } = new Adunion4Unity();

    public readonly List<string> requests = new List<string>();

    AdDispatcher dispatcher;

    public void ShowVideoAd( string placementId ) {
        requests.Add( "video:" + placementId );
        if ( dispatcher == null ) {
            GameObject go = new GameObject( "Adunion4UnityDispatcher" );
            dispatcher = go.AddComponent<AdDispatcher>();
        }
        dispatcher.videos++;
    }

    public void ShowFullScreenAd( string slotId ) {
        requests.Add( "fullscreen:" + slotId );
    }
}
