/*
 * Turns clicks and presses on the in-game HUD and on the pause, win, lose and level-up panels into
 * game tasks and state changes. For each click, OnHandleAction first passes the clicked object's
 * name to ShowPlayingAds, then switches on that same name to use a skill, restart, go to the next
 * mission, return to PvP, quit or step back a state. OnPressed, hooked up in Awake, handles
 * hold-style controls such as fire, movement and crouch. Every mission-changing button shares
 * lastTime, so at most one such action goes through in any two seconds of real time.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;
using Jalrinor.Excel;

public class PlayingUIHandler : ShooterUIHandler
{
	private float lastTime;
	
	#region implemented abstract methods

	public override void Awake ()
	{
		base.Awake ();
		// base.Awake runs first, then OnPressed is subscribed so press and release events reach
		// the movement and fire handlers.
		UIActionHandler.Instance.onPressed += OnPressed;
	}

	public override bool OnHandleAction(UIAction uiAction, string actionValue, UIEvent uiEvent)
	{
		bool ret = false;
		string name = uiEvent.gameObject.name;
		if (name != null) {
			// The ad runs before the button's own action, so a single click can both show an ad
			// and, for example, restart the mission.
			ShowPlayingAds(name);
			Debug.Log (name);
			switch (name) {
			   case "war_01_item_bg_01":
				Submit (new PlayerUseSkillTask (0));
				break;
			   case "war_01_item_bg_02":
				Submit (new PlayerUseSkillTask (1));
				break;
			   case "war_01_item_bg_03":
				Submit (new PlayerUseSkillTask (2));
				break;
			   case "war_01_pause_01":
			   case "war_01_bgpuase01":
				// The pause buttons are acted on only while a game timer exists and it still has
				// time left.
				if (GameManager.Instance.gameTimer!=null && GameManager.Instance.gameTimer.CurrentTime>0)
				{
					BackState();
				}
				break;
			   case "pause_01_close01":
               case "pause_01_btn01":
				BackState ();
				break;
			   case "lose_01_btn01":
                case "pause_01_btn02":
					// Debounce on real time, which keeps counting while the game is paused: a
					// click within 2 s of the last accepted one is dropped. lastTime starts at 0,
					// so the first click passes once the app has run for more than 2 s.
					if(Time.realtimeSinceStartup - lastTime > 2f)
					{
						lastTime = Time.realtimeSinceStartup;
                   		 Submit (new UIRestartMission ());
					}
				break;
			   case "win_01_btn03":
					if (Time.realtimeSinceStartup - lastTime > 2f) {
						lastTime = Time.realtimeSinceStartup;
						// Before restarting, unlocks the next mission if it is in the same group
						// or the player's total stars reach its star_limit. It is saved only if it
						// was locked. Example: a star_limit of 30 with 32 stars unlocks it even
						// across groups.
						PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");
						MissionInfo info = param.missionInfo;
						MissionInfo next = ShooterData.Instance.GetNextMissionInfo (param.missionInfo.ID);
						if (next != null) {
							if (info.mission_group == next.mission_group || next.star_limit <= ShooterData.Instance.GetMissionStarCount ()) {
								if (next.is_locked) {
									next.is_locked = false;
									ShooterData.Instance.Update<MissionInfo> (next);
								}
							}
						}
						Submit (new UIRestartMission ());
					}
				break;
			   case "win_01_btn01":
					if(Time.realtimeSinceStartup - lastTime > 2f)
					{
						lastTime = Time.realtimeSinceStartup;
						Submit(new UINextMission());
					}
					break;
			   case "pvpwin_01_btn01":
			   case "pvplose_01_btn01":
					if(Time.realtimeSinceStartup - lastTime > 2f)
					{
						lastTime = Time.realtimeSinceStartup;
						Submit(new UIPvpMission());
					}
					break;
			   case "pause_01_btn03":
			   case "lose_01_btn02":
					if(Time.realtimeSinceStartup - lastTime > 2f)
					{
						lastTime = Time.realtimeSinceStartup;
						Submit(new UIQuitMission());
					}
					break;
				// Uses the same unlock check as win_01_btn03, then quits the mission instead of
				// restarting it.
				case "win_01_btn02":
					if(Time.realtimeSinceStartup - lastTime > 2f)
					{
						lastTime = Time.realtimeSinceStartup;
						PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam> ("ShooterPlaying");
						MissionInfo info = param.missionInfo;
						MissionInfo next = ShooterData.Instance.GetNextMissionInfo (param.missionInfo.ID);
						if(next != null){
							if(info.mission_group == next.mission_group || next.star_limit <= ShooterData.Instance.GetMissionStarCount()){
								if(next.is_locked){
									next.is_locked = false;
									ShooterData.Instance.Update<MissionInfo>(next);
								}
							}
						}
						Submit(new UIQuitMission());
					}
				break;
				case "levelup_01_btn01":
                {
						BackState();
						TaskManager.Instance.Submit(new RateCheckTask());
				}
				break;
			   case "pause_01_add01":
				// Raises the setting by 0.1, capped at 1, and mirrors it on the pause progress
				// bar; for example, 0.95 becomes min(1, 1.05) = 1. The minus button below clamps
				// at 0 in the same way.
				Singleton<GameContext>.Instance.setting_controll = Mathf.Min(1,Singleton<GameContext>.Instance.setting_controll+0.1f);
				GameObjectPool.Instance.FindComponent<UIProgressBar> ("pause_01_progress01").value = Singleton<GameContext>.Instance.setting_controll;
				break;
			   case "pause_01_add02":
				Singleton<GameContext>.Instance.setting_controll = Mathf.Max(0,Singleton<GameContext>.Instance.setting_controll-0.1f);
				GameObjectPool.Instance.FindComponent<UIProgressBar> ("pause_01_progress01").value = Singleton<GameContext>.Instance.setting_controll;
				break;
			}
		}
		// ret is never reassigned, so the method returns false for every name.
		return ret;
	}
	#endregion

	#region Handle Pressed
	/// <summary>
	/// Fire passes the pressed flag on both press and release; the other controls act only on
	/// press-down.
	/// </summary>
	public virtual void OnPressed (GameObject go, bool pressed)
	{
		switch (go.name) {
		    case "war_01_fire_01":
				TaskManager.Instance.Submit (new PlayerAttackTask (pressed));
				break;
			case "war_01_btn52":
			case "war_01_btn52box":
				if (pressed)
				{
					Submit(new PlayerGoLeftTask());
				}
				break;
		case "war_01_btn51":
		case "war_01_btn51box":
				if (pressed)
				{
					Submit(new PlayerGoRightTask());
				}
				break;
			case "war_01_crouch_01":
				if (pressed)
				{
					Submit(new PlayerCrouchTask());
				}
				break;
			case "war_01_shield_01":
				if (pressed)
				{
					Submit(new PlayerShieldTask());
				}
				break;
		    case "war_01_gun2D_01":
		    case "war_01_gun2D_02":
		    case "war_01_change_01":
				if (pressed)
				{
					Submit(new PlayerChangeTask());
				}
				break;
			case "war_01_reload_01":
				if (pressed)
				{
					Submit(new PlayerReloadTask());
				}
				break;
		}
	}
	#endregion
	
	#region Ad
	/// <summary>
	/// Each name is checked on its own. The listed buttons get full-screen ads, while the three
	/// quit buttons get video ads instead.
	/// </summary>
	public void ShowPlayingAds(string name)
	{
		if("war_01_pause_01".Equals(name))
		{
			Adunion4Unity.Instance.ShowFullScreenAd("27");
		}
		if("pause_01_btn02".Equals(name))
		{
			Adunion4Unity.Instance.ShowFullScreenAd("28");
		}
		if("win_01_btn03".Equals(name))
		{
			Adunion4Unity.Instance.ShowFullScreenAd("30");
		}
		if("win_01_btn01".Equals(name))
		{
			Adunion4Unity.Instance.ShowFullScreenAd("31");
		}
		if("lose_01_btn01".Equals(name))
		{
			Adunion4Unity.Instance.ShowFullScreenAd("33");
		}
		if("pause_01_btn03".Equals(name))
		{
            ShowPlayingVideoAds("42");
        }
		if("win_01_btn02".Equals(name))
		{
            ShowPlayingVideoAds("43");
        }
		if("lose_01_btn02".Equals(name))
		{
            ShowPlayingVideoAds("44");
        }
	}

	public void VideoCallBack()
	{
		Debug.Log ("+++ Add200Cash");
		// Grants 200 of item01 through UpdateItemInfo.
		ShooterData.Instance.UpdateItemInfo("Buy","item01",200,true,true);
	}
	
	public void ShowPlayingVideoAds(string id)
	{
		Adunion4Unity.Instance.ShowVideoAd (id);
		// Sets VideoCallBack as the callback on AdVedioCallBack, which is the path through which
		// the item grant above is made.
		AdVedioCallBack.Instance.SetCallback(VideoCallBack);
	}
	#endregion
}
