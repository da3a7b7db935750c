/*
 * Builds ShooterRequest objects tagged with a public id kept per install, and sends them through
 * the static server function. Send runs the call through ThreadHandler; in the result callback, it
 * passes the response to the caller's callback and then to onRecv. Login, Rewarded and
 * AddOrUpdateUser all build the same user request, carrying the player's level and both equipped
 * weapons with their stat levels.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;

namespace com.veltevia.gameserver.shooter {
    /// <summary>
    /// The game-server client: builds requests, hands them to the server off the main thread and
    /// delivers each response on the main thread, to the sender's callback and then to onRecv.
    /// </summary>
    public class ShooterClientPool : Singleton<ShooterClientPool> {
        // The server's entry point, set by whoever opens the scene.
        public static Func<ShooterRequest, ShooterResponse> server;

        /// <summary>
        /// Hears every response after the per-request callback. It receives null when the server
        /// call threw.
        /// </summary>
        public Action<ShooterResponse> onRecv;

        public ShooterRequest Login() {
            return AddOrUpdateUser( GameContext.Instance.player_name );
        }

        public ShooterRequest AddOrUpdateUser( string name ) {
            // The user request is sent with the GetEnemies type.
            ShooterRequest request = User( ShooterRequest.Types.Type.GetEnemies );
            request.Name = name;
            WeaponInfo w1 = ShooterData.Instance.Weapon1();
            WeaponInfo w2 = ShooterData.Instance.Weapon2();
            request.Level = GameContext.Instance.player_level;
            request.Weapon1 = w1.ID;
            request.Weapon2 = w2.ID;
            request.Weapon1Levels = Levels( w1 );
            request.Weapon2Levels = Levels( w2 );
            return request;
        }

        public ShooterRequest Rewarded() {
            // The same user request with a null name, flagged as a reward claim.
            ShooterRequest request = AddOrUpdateUser( null );
            request.Rewarded = true;
            return request;
        }

        public ShooterRequest Consume( string itemId ) {
            // Sent with the GetShopItems type, carrying the item id.
            ShooterRequest request = User( ShooterRequest.Types.Type.GetShopItems );
            request.ItemId = itemId;
            return request;
        }

        // A PvP fight's result: PlayerContest when the player won, EnemiesContest when the enemy did.
        public ShooterRequest Contest( bool won, string enemyId ) {
            ShooterRequest request = User( won ? ShooterRequest.Types.Type.PlayerContest : ShooterRequest.Types.Type.EnemiesContest );
            request.ItemId = enemyId;
            return request;
        }

        public void Send( ShooterRequest request, Action<ShooterResponse> callback ) {
            // The server function is read once here, so the worker calls the function that was set
            // at send time, even if server changes before the worker runs.
            Func<ShooterRequest, ShooterResponse> target = server;
            SingletonScript<ThreadHandler>.Instance.Run<ShooterResponse>( () => {
                try {
                    return target( request );
                } catch ( Exception e ) {
                    Dev.Log.E( e );
                    // The exception is logged, and null becomes the response that both callbacks
                    // receive.
                    return null;
                }
            }, response => {
                if ( callback != null ) {
                    callback( response );
                }
                if ( onRecv != null ) {
                    onRecv( response );
                }
            } );
        }

        private static ShooterRequest User( ShooterRequest.Types.Type type ) {
            GameContext context = GameContext.Instance;
            // Created on first use and stored in GameContext prefs so that later requests reuse
            // it; the N format gives 32 hex digits with no dashes.
            string id = context.GetKvPref<string>( "pvp_public_id" );
            if ( string.IsNullOrEmpty( id ) ) {
                id = Guid.NewGuid().ToString( "N" );
                context.SetKvPref( "pvp_public_id", id );
            }
            ShooterRequest request = new ShooterRequest();
            request.Type = type;
            request.PublicId = id;
            return request;
        }

        private static string Levels( WeaponInfo w ) {
            // Damage, critical, reload and accuracy levels 2, 0, 1 and 3 give "2,0,1,3".
            return string.Format( "{0},{1},{2},{3}", w.dmg_level, w.cri_level, w.rld_level, w.acc_level );
        }
    }
}
