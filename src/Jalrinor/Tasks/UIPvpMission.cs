using Jalrinor.Cs;
using Jalrinor.Scenes;
using UnityEngine;

namespace Jalrinor.Tasks {
    // Returns from a PvP result screen to the PvP panel of the main scene.
    public class UIPvpMission : AbsTask {
        public override void Execute() {
            MainSceneParam main = new MainSceneParam();
            main.uiStateName = "STATE_PVP";
            SceneManager.Instance.SetSceneParam( "ShooterMain", main );
            Time.timeScale = 1;
            Application.LoadLevel( "ShooterMain" );
        }
    }
}
