/*
 * Level-select screen state that on every reset moves the mission-group pager to the group of a
 * chosen mission, and shows the bottom feature view only while it is the active screen. The
 * mission comes from the playing-scene parameters when arriving from Ready, from a MissionInfo
 * message otherwise, or falls back to the latest mission group when no such message is passed.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Excel;

public class LevelState : AbsShooterMainCoroutineUIState {
	public LevelState() {}
	
	public override void Reset(AbsUIState fromState, params object[] messages) {
		GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Reset();
		if (fromState is ReadyState) {
			MissionInfo missionInfo = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo;
			// Mission groups are 1-based in the data and pager pages are 0-based, so mission_group
			// 3 goes to page 2.
			GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(missionInfo.mission_group - 1);
		} else {
			// A MissionInfo among the messages decides the group; with none, Default falls back to
			// the latest mission group from ShooterData.
			ShooterMessageHelper.OnType(messages).Case((MissionInfo mission) => {
				GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(mission.mission_group - 1);
			}).Default(() => {
				GameObjectPool.Instance.FindComponent<MissionGroupAdapter>("_UI").Goto(ShooterData.Instance.GetLatestMissionGroup() - 1);
			});
		}
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
		
		// The feature view is shown only after the base entry coroutine finishes, and in Usurped
		// and Suppressed it is hidden before the base exit coroutines run.
		Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
	}
	
	public override IEnumerator Usurped(AbsUIState state, params object[] messages) {
		Platform.HideFeatureview();
		
		IEnumerator coroutine = base.Usurped(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override IEnumerator Suppress(AbsUIState state, params object[] messages) {
		IEnumerator coroutine = base.Suppress(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
		
		Platform.ShowFeatureviewRect(Platform.LAND_BOTTOM);
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages) {
		Platform.HideFeatureview();
		
		IEnumerator coroutine = base.Suppressed(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override string Key() {
		return "STATE_LEVEL";
	}
	
	public override string GoName() {
		return "level_01panel";
	}
	
	/// <summary>
	/// With no previous screen (opened by the scene, or reached back from Ready) level select goes
	/// back to the main menu.
	/// </summary>
	public override AbsUIState LastState {
		get {
			return base.LastState ?? SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
		}
	}
}
