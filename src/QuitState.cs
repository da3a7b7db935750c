/*
 * Quit-confirmation dialog shown immediately without the feature view. The panel depends on
 * whether a small full-screen ad is ready: quitgame_01panel with the exit ad shown, or
 * quitgame_02panel with it hidden. On exit, the exit ad is hidden before the base Suppressed runs.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;
using Jalrinor.Excel;

public class QuitState : AbsShooterDialogCoroutineUIState {
	
	public QuitState() {}
	 
	public override ShowType GetShowType() {
		return ShowType.Immediately;
	}
	
	public override bool IsShowFeatureView() {
		return false;
	}
	
	public override IEnumerator Suppress(AbsUIState state, params object[] messages) {
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
		
		if (Platform.IsFullScreenSmallIsReady()) {
			Platform.ShowExitAds();
		} else {
			Platform.HideExitAds();
		}
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages) {
		Platform.HideExitAds();
		
		IEnumerator coroutine = base.Suppressed(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override string GoName() {
		// Evaluated on every call, so the ad readiness at that moment decides which panel is
		// targeted.
		if (Platform.IsFullScreenSmallIsReady()) {
			return "quitgame_01panel";
		} else {
			return "quitgame_02panel";
		}
	}
	
	public override string Key() {
		return "STATE_QUIT";
	}
	
	public override AbsUIState LastState {
		get {
			return SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
		}
	}
}
