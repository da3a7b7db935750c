namespace Jalrinor.Tasks {
    // Offers the name in the named label as the name input's text, which the player may type over.
    public class NameInputTask : AbsTask {
        private readonly string labelGoName;

        public NameInputTask( string labelGoName ) {
            this.labelGoName = labelGoName;
        }

        public override void Execute() {
            GameObjectPool.Instance.FindComponent<UILabel>( "pvp_name_txt105" ).text = GameObjectPool.Instance.FindComponent<UILabel>( labelGoName ).text;
        }
    }
}
