using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Scenes;
using UnityEngine;

namespace Jalrinor.Tasks {
    // Goes from the win screen to the ready screen of the next mission, or to level select
    // after the last one.
    public class UINextMission : AbsTask {
        public override void Execute() {
            PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" );
            MissionInfo next = ShooterData.Instance.GetNextMissionInfo( param.missionInfo.ID );
            MainSceneParam main = new MainSceneParam();
            if ( next != null ) {
                param.missionInfo = next;
                main.uiStateName = "STATE_READY";
            } else {
                main.uiStateName = "STATE_LEVEL";
            }
            SceneManager.Instance.SetSceneParam( "ShooterMain", main );
            Time.timeScale = 1;
            Application.LoadLevel( "ShooterMain" );
        }
    }
}
