using Jalrinor.Cs;

namespace Jalrinor.Tasks {
    // Takes the name in the named label as the player's name.
    public class NameInputTask : AbsTask {
        private readonly string labelGoName;

        public NameInputTask( string labelGoName ) {
            this.labelGoName = labelGoName;
        }

        public override void Execute() {
            Singleton<GameContext>.Instance.player_name = GameObjectPool.Instance.FindComponent<UILabel>( labelGoName ).text;
        }
    }
}
