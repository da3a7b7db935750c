using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;

namespace Jalrinor.Tasks {
    /// <summary>
    /// Ends a mission's experience and money on a result panel: adds the mission's experience to
    /// the player's total ("player_exp"; a Levelup row's exp is the total that completes its
    /// level), raises the level while the total reaches it, grants the mission's coins (item02),
    /// shows the level, the bar within the level and both gains, and opens the level-up dialog
    /// over the panel when the level rose.
    /// </summary>
    public class LevelUp : AbsTask {
        private readonly string levelLabel;
        private readonly string progressBar;
        private readonly string nub1;
        private readonly string nub2;
        private readonly bool win;

        public LevelUp( string levelLabel, string progressBar, string nub1, string nub2, bool win ) {
            this.levelLabel = levelLabel;
            this.progressBar = progressBar;
            this.nub1 = nub1;
            this.nub2 = nub2;
            this.win = win;
        }

        public override void Execute() {
            GameContext context = GameContext.Instance;
            int gained = context.player_exp_tmp;
            int money = context.player_money_tmp;
            int exp = context.GetKvPref<int>( "player_exp" ) + gained;
            int levels = ShooterData.Instance.SelectAll<Levelup>().Count;
            bool up = false;
            while ( context.player_level < levels && exp >= ShooterData.Instance.GetLevelup().exp ) {
                context.player_level++;
                up = true;
            }
            context.SetKvPref( "player_exp", exp );
            context.player_exp_tmp = 0;
            context.player_money_tmp = 0;
            if ( money > 0 ) {
                ShooterData.Instance.UpdateItemInfo( "Mission", "item02", money, true, true );
            }

            int floor = context.player_level > 1 ? ShooterData.Instance.GetLastLevelup().exp : 0;
            int ceiling = ShooterData.Instance.GetLevelup().exp;
            NGUIRes.SetText( GameObjectPool.Instance.FindComponent<UILabel>( levelLabel ), "Lv." + context.player_level );
            GameObjectPool.Instance.FindComponent<UIProgressBar>( progressBar ).value = ceiling > floor ? UnityEngine.Mathf.Clamp01( (float)( exp - floor ) / ( ceiling - floor ) ) : 1f;
            NGUIRes.SetText( GameObjectPool.Instance.FindComponent<UILabel>( nub1 ), "+" + gained );
            NGUIRes.SetText( GameObjectPool.Instance.FindComponent<UILabel>( nub2 ), "+" + money );
            if ( up ) {
                SingletonScript<ShooterUIManager>.Instance.Next( "STATE_LEVELUP" );
            }
        }
    }
}
