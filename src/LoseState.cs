/*
 * Shows the mission-failure panel. Usurp records the loss in GameContext and binds the mission's
 * first three task entries to the panel's text and star slots with the stars switched off. It also
 * starts the level-progress display, shows the feature-view area at the bottom, replays the
 * panel's entry tweens and logs the failure. Usurped leaves the panel alone when the state
 * argument is a LevelupState; otherwise it resets time scale and hides the panel outside the
 * loading scenes.
 */
using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoseState : AbsShooterPanelCoroutineUIState
{

    public override void Reset(AbsUIState fromState, params object[] messages)
    {
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        GameContext.Instance.og_win = false;
        GameContext.Instance.tmp_failed++;
        GameObjectPool.Instance.Find("lose_01panel").SetActiveRecursively(true);
        
        var param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        // taskInfos is indexed 0 to 2 directly, so the mission must carry at least three task
        // entries.
        Submit(new UITaskInfoBinder("lose_01_txt01", null, "lose_01_star01", param.missionInfo.taskInfos[0]));
        Submit(new UITaskInfoBinder("lose_01_txt02", null, "lose_01_star02", param.missionInfo.taskInfos[1]));
        Submit(new UITaskInfoBinder("lose_01_txt03", null, "lose_01_star03", param.missionInfo.taskInfos[2]));
        // The three stars are disabled right after their binders are submitted.
        NGUIRes.SetEnabled("lose_01_star01", false);
        NGUIRes.SetEnabled("lose_01_star02", false);
        NGUIRes.SetEnabled("lose_01_star03", false);

        var icons = new List<string>();

        IsAvailable = true;

        // The final false is the flag that WinState passes as true to the same LevelUp task.
        Submit(new LevelUp("lose_01_lv01", "lose_01_progress01", "lose_01_nub01", "lose_01_nub02", false));
        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);

        TweenAnchor ts = GameObjectPool.Instance.FindComponent<TweenAnchor>("lose_01panel");
        TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("lose_01panel");

        ts.ResetToBeginning();
        ts.enabled = true;
        ta.ResetToBeginning();
        ta.enabled = true;

        // The failure is logged with the mission ID and the player's install day.
        FlurryLogger.Instance.Level_Failed(param.missionInfo.ID, GameContext.Instance.st_install_day);

        yield return null;
    }

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        if (!(state is LevelupState))
        {
            // In the two loading scenes only Unity's global Time.timeScale is reset and the panel
            // is not looked up. In any other scene the panel is hidden and the game tricker's own
            // time scale is reset instead.
            if (Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
            {
                GameObjectPool.Instance.Find("lose_01panel").SetActiveRecursively(false);
                SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;  
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        yield return null;
    }

    public override string Key()
    {
        return "STATE_LOSE";
    }

    /// <summary>
    /// Always null, so this state names no previous state to go back to.
    /// </summary>
    public override AbsUIState LastState
    {
        get { return null; }
    }

    public override string GoName()
    {
        return "lose_01panel";
    }
}
