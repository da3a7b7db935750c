using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Tasks {
    // Starts the ready screen's mission: charges its energy cost, unless a rolled EnergyExtra made
    // this mission free (which uses it up); short of energy it opens the energy screen instead.
    public class UIStartMission : AbsTask {
        public override void Execute() {
            MissionInfo mission = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).missionInfo;
            GameContext context = Singleton<GameContext>.Instance;
            if ( context.tmp_energy_free ) {
                context.tmp_energy_free = false;
            } else {
                ItemInfo energy = ShooterData.Instance.GetEnergyInfo();
                if ( energy.count < mission.energy_cost ) {
                    SingletonScript<ShooterUIManager>.Instance.Next( "STATE_ENERGY" );
                    return;
                }
                ShooterData.Instance.UpdateItemInfo( "Use", energy, -mission.energy_cost, true, true );
            }
            Application.LoadLevel( "ShooterPlaying" );
        }
    }
}
