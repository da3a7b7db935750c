using Jalrinor.Cs;
using Jalrinor.Scenes;
using UnityEngine;

namespace Jalrinor.Tasks {
    // Leaves the mission for the ready screen of the main scene (the same mission stays chosen).
    public class UIQuitMission : AbsTask {
        public override void Execute() {
            MainSceneParam main = new MainSceneParam();
            main.uiStateName = "STATE_READY";
            SceneManager.Instance.SetSceneParam( "ShooterMain", main );
            Time.timeScale = 1;
            Application.LoadLevel( "ShooterMain" );
        }
    }
}
