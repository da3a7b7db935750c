/*
 * Scale-animated dialog state that fills the LoseGuide1Dialog tips dialog from a
 * TipsDialog.Message passed on entry. The entry messages are kept in msgs. When the state is shown
 * again through Suppress, it repopulates the dialog and hands those stored messages to the base,
 * ignoring the ones Suppress receives.
 */
using UnityEngine;
using Jalrinor.Cs;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.UI;

public class LoseGuide1State : AbsShooterDialogCoroutineUIState {
	
	private object[] msgs;
	
	public override bool IsShowFeatureView() {
		return true;
	}
	
	public override ShowType GetShowType() {
		return ShowType.Scale;
	}
	
	public override IEnumerator Usurp(AbsUIState state, params object[] messages) {
		msgs = messages;
		ShooterMessageHelper.OnType(messages).Case((TipsDialog.Message message) => {
			GameObjectPool.Instance.FindComponent<TipsDialog>("LoseGuide1Dialog").Show(message);
		});
		
		IEnumerator coroutine = base.Usurp(state, messages);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override IEnumerator Suppress(AbsUIState state, params object[] messages) {
		// Reads the stored messages, so nothing is shown here unless Usurp ran earlier with a
		// TipsDialog.Message.
		ShooterMessageHelper.OnType(msgs).Case((TipsDialog.Message message) => {
			GameObjectPool.Instance.FindComponent<TipsDialog>("LoseGuide1Dialog").Show(message);
		});
		
		IEnumerator coroutine = base.Suppress(state, msgs);
		while (coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}
	
	public override string GoName() {
		return "loseguide1_dialogpanel";
	}
	
	public override string Key() {
		return "STATE_LOSE_GUIDE1";
	}
	
	public override bool IsAvailable {
		get { return true; } 
		set { base.IsAvailable = value; }
	}
}
