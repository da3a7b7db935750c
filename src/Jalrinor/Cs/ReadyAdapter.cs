using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Cs {
    // The ready panel: the mission to play and its energy cost (none while the next mission is free).
    public class ReadyAdapter : MonoBehaviour {
        public UILabel missionName;
        public UILabel energyCost;

        public void Reset() {
            MissionInfo mission = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).missionInfo;
            NGUIRes.SetText( missionName, mission.name );
            NGUIRes.SetText( energyCost, Singleton<GameContext>.Instance.tmp_energy_free ? "FREE" : "X" + mission.energy_cost );
        }
    }
}
