using System;
using com.veltevia.gameserver.shooter;
using Jalrinor.Cs;
using Jalrinor.Scenes;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Tasks {
    // Returns from a PvP result screen to the PvP panel of the main scene, through STATE_NET
    // sending the fight's result, whose reply the panel shows.
    public class UIPvpMission : AbsTask {
        public override void Execute() {
            PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" );
            Action<ShooterResponse> callback = response => SingletonScript<ShooterUIManager>.Instance.Next( "STATE_PVP" );
            MainSceneParam main = new MainSceneParam();
            main.uiStateName = "STATE_NET";
            main.messages = new object[] { ShooterClientPool.Instance.Contest( GameContext.Instance.og_win, param.enemyInfo.PublicId ), callback };
            SceneManager.Instance.SetSceneParam( "ShooterMain", main );
            Time.timeScale = 1;
            Application.LoadLevel( "ShooterMain" );
        }
    }
}
