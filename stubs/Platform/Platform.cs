// Stand-in for the native platform bridge (feature view, ads, network, billing, quests): records each call; purchases stay unpaid.
using System;
using System.Collections.Generic;

public static class Platform {
    public const int LAND_BOTTOM = 1;

    public static readonly List<string> calls = new List<string>();
    public static bool featureViewShown = false;
    public static bool exitAdsShown = false;
    public static bool fullScreenSmallReady = false;

    public static void ShowFeatureviewRect( int pos ) {
        Record( "featureview:show:" + pos );
        featureViewShown = true;
    }

    public static void HideFeatureview() {
        Record( "featureview:hide" );
        featureViewShown = false;
    }

    /// <summary>
    /// This stub reports the network as up without checking anything, unlike the native bridge,
    /// which asks the device.
    /// </summary>
    public static bool IsNetworkOk() {
        return true;
    }

    public static void ShowAds() {
        Record( "ads:show" );
    }

    public static bool IsFullScreenSmallIsReady() {
        return fullScreenSmallReady;
    }

    public static void ShowExitAds() {
        Record( "exitads:show" );
        exitAdsShown = true;
    }

    public static void HideExitAds() {
        Record( "exitads:hide" );
        exitAdsShown = false;
    }

    public static void Purchase( int productId ) {
        Record( "purchase:" + productId );
        Console.Error.WriteLine( "Platform: purchase " + productId + " unpaid (billing is not available)" );
    }

    public static void UpdateQuest( string questId, int amount ) {
        Record( "quest:" + questId + ":" + amount );
    }

    static void Record( string call ) {
        lock ( calls ) {
            calls.Add( call );
        }
    }
}
