/*
 * Credit dialog state that opens the credit panel through the shared dialog entry and, when
 * another state covers it, deactivates that panel directly instead of running the base Suppressed
 * step.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;

public class CreditState : AbsShooterDialogCoroutineUIState {
	
	public CreditState() {}
	 
	public override bool IsShowFeatureView() {
		return false;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override IEnumerator Suppressed(AbsUIState state, params object[] messages) {
		GameObjectPool.Instance.Find("credit_dialogpanel").SetActiveRecursively(false);
		yield return null;
	}
	
	public override string GoName() {
		return "credit_dialogpanel";
	}
	
	public override string Key() {
		return "STATE_CREDIT";
	}
	
	/// <summary>
	/// Reads as true whatever was assigned; the setter still forwards the value to the base
	/// property.
	/// </summary>
	public override bool IsAvailable {
		get { return true; } 
		set { base.IsAvailable = value; }
	}
}
