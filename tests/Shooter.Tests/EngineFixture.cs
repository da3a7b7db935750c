using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Shooter.Tests {
    /// <summary>
    /// Every test starts as a fresh install: an empty scene at time 0, no saved player state.
    /// </summary>
    public abstract class EngineTest {
        protected EngineTest() {
            PlayerPrefs.DeleteAll();
            if ( File.Exists( ShooterData.SavePath ) ) {
                File.Delete( ShooterData.SavePath );
            }
            Restart();
            UnityEngine.Random.seed = 1;
        }

        // A process restart: the scene, the tables and the in-memory singletons go; PlayerPrefs
        // and the save file stay.
        protected static void Restart() {
            Engine.Reset();
            ShooterData.Reload();
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            foreach ( Type type in typeof( ShooterData ).Assembly.GetTypes() ) {
                if ( type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof( Singleton<> ) ) {
                    type.BaseType.GetField( "instance", statics ).SetValue( null, null );
                }
            }
            // The player's shared aim cache starts empty, as in a new process.
            Type input = typeof( InputSoldierController );
            input.GetField( "sHit", statics ).SetValue( null, null );
            input.GetField( "sResult", statics ).SetValue( null, false );
            input.GetField( "sLastHitTime", statics ).SetValue( null, 0f );
            input.GetField( "aimCamera", statics ).SetValue( null, null );
            ( (IDictionary)typeof( EventManager ).GetField( "handlers", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( EventManager.Instance ) ).Clear();
        }

        protected static T Add<T>( string name ) where T : Component {
            return new GameObject( name ).AddComponent<T>();
        }
    }
}
