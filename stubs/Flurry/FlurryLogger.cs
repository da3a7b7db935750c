// Stand-in for the game's Flurry analytics wrapper: records each event with its values in a static list and logs it.
using System;
using System.Collections.Generic;

public class FlurryLogger {
    public class Event {
        public readonly string name;
        public readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public Event( string name ) {
            this.name = name;
        }

        public override string ToString() {
            List<string> parts = new List<string>();
            foreach ( KeyValuePair<string, string> pair in parameters ) {
                parts.Add( pair.Key + "=" + pair.Value );
            }
            return name + ( parts.Count > 0 ? " " + string.Join( " ", parts ) : "" );
        }
    }

    public static readonly List<Event> events = new List<Event>();

    public static FlurryLogger Instance { get; } = new FlurryLogger();

    public FlurryLogger() {
    }

    public void Booster_Use( string boosterId, int installDay, int missionMax ) {
        Log( "Booster_Use", "boosterId", boosterId, "installDay", installDay, "missionMax", missionMax );
    }

    public void Bucks_Open( string fromStateKey ) {
        Log( "Bucks_Open", "from", fromStateKey );
    }

    public void Golds_Open( string fromStateKey ) {
        Log( "Golds_Open", "from", fromStateKey );
    }

    public void DailyBonus_Open( int day ) {
        Log( "DailyBonus_Open", "day", day );
    }

    public void LimitedOffer_Open( int hoursLeft ) {
        Log( "LimitedOffer_Open", "hoursLeft", hoursLeft );
    }

    public void Level_Complete_First( string missionId, int installDay ) {
        Log( "Level_Complete_First", "missionId", missionId, "installDay", installDay );
    }

    public void Level_Failed( string missionId, int installDay ) {
        Log( "Level_Failed", "missionId", missionId, "installDay", installDay );
    }

    public void Change_name() {
        Log( "Change_name" );
    }

    public void Energy_Purchased( int installDay, int missionMax ) {
        Log( "Energy_Purchased", "installDay", installDay, "missionMax", missionMax );
    }

    public void PVP_Enemy_Level( int index ) {
        Log( "PVP_Enemy_Level", "index", index );
    }

    public void PVP_Shop_Consume( string itemId ) {
        Log( "PVP_Shop_Consume", "itemId", itemId );
    }

    public void Weapon_Purchase( string weaponId, int installDay, int missionMax, string currencyItemId ) {
        Log( "Weapon_Purchase", "weaponId", weaponId, "installDay", installDay, "missionMax", missionMax, "currency", currencyItemId );
    }

    public void LimitedOffer_Purchase( int specialPrice, int hoursLeft, string weaponId ) {
        Log( "LimitedOffer_Purchase", "specialPrice", specialPrice, "hoursLeft", hoursLeft, "weaponId", weaponId );
    }

    static void Log( string name, params object[] keyValues ) {
        Event e = new Event( name );
        for ( int i = 0; i + 1 < keyValues.Length; i += 2 ) {
            e.parameters[(string)keyValues[i]] = Convert.ToString( keyValues[i + 1] );
        }
        lock ( events ) {
            events.Add( e );
        }
        // Nothing is sent to the Flurry service: this stub keeps each event in the static list and
        // prints it to standard error.
        Console.Error.WriteLine( "Flurry: " + e );
    }
}
