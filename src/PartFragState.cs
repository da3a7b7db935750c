/*
 * Dialog state that reuses the missiondialogpanel object with no show animation. It runs the base
 * dialog entry and then resets the PartFragAdapter on the UI root. When covered, it deactivates
 * that panel directly instead of running the base Suppressed step.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;

public class PartFragState : AbsShooterDialogCoroutineUIState {
	
	public PartFragState() {}
	 
	public override ShowType GetShowType() {
		return ShowType.Immediately;
	}
	
	public override bool IsShowFeatureView() {
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
		// Runs only after the base entry coroutine has finished.
		GameObjectPool.Instance.FindComponent<PartFragAdapter>("_UI").Reset();
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages) {
		GameObjectPool.Instance.Find("missiondialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName() {
		return "missiondialogpanel";
	}
	
	public override string Key() {
		return "STATE_PARTFRAG";
	}
	
	public override bool IsAvailable {
		get { return true; } 
		set { base.IsAvailable = value; }
	}
}
