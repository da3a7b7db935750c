using Jalrinor.Excel;
using com.veltevia.gameserver.shooter;

namespace Jalrinor.Cs {
    // The mission ShooterPlaying plays and, in PvP, the player and the opponent.
    public class PlayingSceneParam : ShooterSceneParam {
        public MissionInfo missionInfo { get; set; }
        public ShooterResponse.Types.ShooterUser enemyInfo { get; set; }
        public ShooterResponse.Types.ShooterUser playerInfo { get; set; }
    }
}
