/*
 * Rate dialog state that fills the RateDialog tips dialog from a TipsDialog.Message in the entry
 * messages, before the base dialog entry runs. When covered, it deactivates rate_dialogpanel
 * directly instead of running the base Suppressed step.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;

public class RateState : AbsShooterDialogCoroutineUIState {
	
	public RateState() {}
	 
	public override bool IsShowFeatureView() {
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		ShooterMessageHelper.OnType(messages).Case((TipsDialog.Message message) => {
			GameObjectPool.Instance.FindComponent<TipsDialog>("RateDialog").Show(message);
		});
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages) {
		GameObjectPool.Instance.Find("rate_dialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName() {
		return "rate_dialogpanel";
	}
	
	public override string Key() {
		return "STATE_RATE";
	}
	
	/// <summary>
	/// The getter ignores any assigned value.
	/// </summary>
	public override bool IsAvailable {
		get { return true; } 
		set { base.IsAvailable = value; }
	}
}
