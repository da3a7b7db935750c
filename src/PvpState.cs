/*
 * PvP screen state with no reset work, whose back target skips transient screens.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.UI;

public class PvpState : AbsShooterMainCoroutineUIState {
	public PvpState() {}

	public override void Reset (AbsUIState fromState, params object[] messages)
	{
	}
	
	public override string Key() {
		return "STATE_PVP";
	}
	
	public override string GoName() {
		return "pvppanel";
	}
	
	public override AbsUIState LastState {
		get {
			// If the previous state is missing, PvP itself, its rewarded screen, the network state
			// or a loading state, back goes to the main menu; otherwise it returns to that
			// previous state.
			if (base.LastState == null || 
				base.LastState.Key() == "STATE_PVP" || 
				base.LastState.Key() == "STATE_PVP_REWARDED" || 
				base.LastState.Key() == "STATE_NET" ||
				base.LastState.Key() == "STATE_LOADING" ||
				base.LastState.Key() == "STATE_LOADING_MISSION") {
				return SingletonScript<ShooterUIManager>.Instance.Get("STATE_MAIN");
			} else {
				return base.LastState;
			}
		}
	}
}
