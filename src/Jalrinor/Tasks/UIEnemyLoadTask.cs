using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Shows or hides a countdown bar of that length on an enemy tag.
    /// </summary>
    public class UIEnemyLoadTask : AbsTask {
        private EnemyTag tag;
        private bool show;
        private float seconds;

        public UIEnemyLoadTask( EnemyTag tag, bool show, float seconds ) {
            this.tag = tag;
            this.show = show;
            this.seconds = seconds;
        }

        public override void Execute() {
            if ( tag != null ) {
                tag.Load( show, seconds );
            }
        }
    }
}
