using System.IO;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Shooter.Tests {
    /// <summary>
    /// Every test starts on an empty scene at time 0 with no saved player state.
    /// </summary>
    public abstract class EngineTest {
        protected EngineTest() {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            if ( File.Exists( ShooterData.SavePath ) ) {
                File.Delete( ShooterData.SavePath );
            }
            ShooterData.Reload();
            Random.seed = 1;
        }

        protected static T Add<T>( string name ) where T : Component {
            return new GameObject( name ).AddComponent<T>();
        }
    }
}
