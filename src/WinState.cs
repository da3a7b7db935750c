/*
 * Shows the mission-victory panel. Usurp marks the win, recounts finished tasks, binds the
 * mission's three task entries and fills the drop cards with the icons of dropped items. When
 * tutorial and download conditions allow, it unlocks the next mission. It then marks the current
 * mission tried and saves it through ThreadHandler, refreshing the cached star count afterwards.
 * It also starts level progress, shows the bottom feature view and logs a first completion once
 * per mission. Usurped keeps the panel up when the state argument is a LevelupState or RateState.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinState : AbsShooterPanelCoroutineUIState
{
    public WinState() : base() { }
    public override void Reset(AbsUIState fromState, params object[] messages)
    {

    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        GameContext.Instance.og_win = true;
        GameObjectPool.Instance.Find("win_01panel").SetActiveRecursively(true);
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        // The finished-task count is recomputed before the task entries are handed to their
        // binders.
        param.missionInfo.CalcFinishedTaskCount();

        // taskInfos is indexed 0 to 2 directly, so the mission must carry at least three task
        // entries.
        Submit(new UITaskInfoBinder("win_01_txt01", null, "win_01_star01", param.missionInfo.taskInfos[0]));
        Submit(new UITaskInfoBinder("win_01_txt02", null, "win_01_star02", param.missionInfo.taskInfos[1]));
        Submit(new UITaskInfoBinder("win_01_txt03", null, "win_01_star03", param.missionInfo.taskInfos[2]));

        var icons = new List<string>();
        // Icons are gathered in drop order, skipping items that did not drop, so the list holds 0
        // to 3 entries.
        if (param.missionInfo.item1droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item1).icon);
        }
        if (param.missionInfo.item2droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item2).icon);
        }
        if (param.missionInfo.item3droped)
        {
            icons.Add(ShooterData.Instance.GetItemInfo(param.missionInfo.drop_item3).icon);
        }

        // Cards fill in reverse: the first icon goes to card03, the second to card02 and the third
        // to card01. If only items 2 and 3 dropped, item 2 lands on card03, item 3 on card02, and
        // card01 is left as it was.
        for (int index = 0; index < icons.Count; ++index)
        {
            switch (index)
            {
                case 0:
                    NGUIRes.SetIcon("win_01_card03", icons[index]);
                    break;
                case 1:
                    NGUIRes.SetIcon("win_01_card02", icons[index]);
                    break;
                case 2:
                    NGUIRes.SetIcon("win_01_card01", icons[index]);
                    break;
                default:
                    break;
            }
        }

        var lastMissionInfo = param.missionInfo;
        // pop new mission
        var nextMissionInfo = ShooterData.Instance.GetNextMissionInfo(param.missionInfo.ID);
        if (nextMissionInfo != null)
        {
            // This reduces to: tutorials_all is false, or tutorials_mission or tutorials_upgrade
            // is true.
            if (!GameContext.Instance.tutorials_all ||
               (GameContext.Instance.tutorials_all &&
                (GameContext.Instance.tutorials_mission || GameContext.Instance.tutorials_upgrade)))
            {
                // && binds tighter than ||, so canOpen is true when the group needs no download or
                // has already been downloaded.
                bool canOpen = ShooterData.Instance.IsNeedDownload(nextMissionInfo.mission_group) &&
                               ShooterData.Instance.IsDownloaded(nextMissionInfo.mission_group) ||
                               !ShooterData.Instance.IsNeedDownload(nextMissionInfo.mission_group);

                // The next mission unlocks if it is in the finished mission's group or the total
                // mission stars reach its star_limit, e.g. a limit of 30 with 32 stars.
                if (canOpen && (lastMissionInfo.mission_group == nextMissionInfo.mission_group ||
                    nextMissionInfo.star_limit <= ShooterData.Instance.GetMissionStarCount()))
                  if (nextMissionInfo.is_locked)
                  {
                    // The lock is cleared in memory at once, and the save runs through
                    // ThreadHandler.
                    nextMissionInfo.is_locked = false;
                    SingletonScript<ThreadHandler>.Instance.Run<int>(delegate()
                    {
                        ShooterData.Instance.Update(nextMissionInfo);
                        return 0;
                    });
                  }

            }
        }
        // isTried is set before the save, and the completion callback reloads st_star_count only
        // after Update has run.
        param.missionInfo.isTried = true;
        SingletonScript<ThreadHandler>.Instance.Run<int>(delegate()
        {
            ShooterData.Instance.Update(param.missionInfo);
            return 0;
        }, delegate(int _)
       {
           GameContext.Instance.st_star_count = ShooterData.Instance.GetMissionStarCount();
       });

        IsAvailable = true;

        Submit(new LevelUp("win_01_lv01", "win_01_progress01", "win_01_nub01", "win_01_nub02", true));
        Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);


        // The first-win event is logged only while the per-mission flag reads false. The flag is
        // then set to true, so later wins of the same mission skip it.
        if (!GameContext.Instance.GetKvPref<bool>(param.missionInfo.ID + "_win_first"))
        {
            FlurryLogger.Instance.Level_Complete_First(param.missionInfo.ID, GameContext.Instance.st_install_day);
            GameContext.Instance.SetKvPref<bool>(param.missionInfo.ID + "_win_first", true);
        }

        yield return null;
    }

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {

        // Besides LevelupState, a RateState arriving also leaves the panel and time scale
        // untouched.
        if (!(state is LevelupState) && !(state is RateState))
        {
            // In the loading scenes only the global Time.timeScale is reset. In any other scene
            // the panel is hidden and the game tricker's time scale is reset.
            if (Application.loadedLevelName != "ShooterLoading" && Application.loadedLevelName != "ShooterLoadingMission")
            {
                GameObjectPool.Instance.Find("win_01panel").SetActiveRecursively(false);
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
        return "STATE_WIN";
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
        return "win_01panel";
    }
}
