using Jalrinor.Cs;
using Jalrinor.UI;

namespace Jalrinor.Tasks {
    // Asks once for an app rating: opens the rate dialog unless it was shown before.
    public class RateCheckTask : AbsTask {
        public override void Execute() {
            GameContext context = Singleton<GameContext>.Instance;
            if ( context.GetKvPref<bool>( "rate_asked" ) ) {
                return;
            }
            context.SetKvPref( "rate_asked", true );
            ShooterUIManager manager = SingletonScript<ShooterUIManager>.Instance;
            // The screen beneath is still coming back from the level-up dialog.
            manager.currentState.IsAvailable = true;
            manager.Next( "STATE_RATE", new TipsDialog.Message( "", "RATE US", "Enjoying the game? Please rate it!", "OK", "",
                () => manager.Last(), () => manager.Last(), false ) );
        }
    }
}
