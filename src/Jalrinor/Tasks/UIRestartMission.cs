using UnityEngine;

namespace Jalrinor.Tasks {
    // Plays the same mission again: ShooterPlaying is loaded anew with its scene parameter.
    public class UIRestartMission : AbsTask {
        public override void Execute() {
            Time.timeScale = 1;
            Application.LoadLevel( "ShooterPlaying" );
        }
    }
}
