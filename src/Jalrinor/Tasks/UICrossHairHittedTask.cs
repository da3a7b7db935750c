namespace Jalrinor.Tasks {
    /// <summary>
    /// Flashes the hit marker: replays the tweens of "war_01_hit01".
    /// </summary>
    public class UICrossHairHittedTask : AbsTask {
        public override void Execute() {
            Play( "war_01_hit01" );
        }

        public static void Play( string name ) {
            foreach ( var tweener in GameObjectPool.Instance.Find( name ).GetComponents<UITweener>() ) {
                tweener.ResetToBeginning();
                tweener.enabled = true;
            }
        }
    }
}
