/*
 * Shows the weekly PvP reward table and a countdown to the end of the period, then asks the server
 * for fresh data once the period ends. Reset takes reward lists from reward, enemy and contest
 * replies, sorts them, stores the server's start, end and current times along with the local real
 * time they arrived, and redraws the table. Update estimates server time from those values each
 * frame. On reaching endTime, it sends one user update through STATE_NET if the pvppanel is
 * active.
 */
using UnityEngine;
using Jalrinor.UI;
using Dev;
using com.veltevia.gameserver.shooter;
using System.Linq;
using Jalrinor.Cs;

public class PvpRewardAdapter : AbsUITableListAdapter<ShooterResponse.Types.RewardInfo> {
	public long startTime;
	public long endTime;
	public long serverCurrentTime;
	public float tmpTime;
	public UILabel timeLeft;
	bool send = false;

	void Start(){
		ShooterClientPool.Instance.onRecv += OnRecv;
	}
	
	void OnDestroy(){
		ShooterClientPool.Instance.onRecv -= OnRecv;
	}

	void Update(){
		// Server time advances by the realtime elapsed since the last reply, in ms.
		long tmpCurrent = serverCurrentTime + (long)((Time.realtimeSinceStartup - tmpTime) * 1000);
		timeLeft.text = string.Format ("ENDS IN: {0}", StringUtils.ToCountDown(endTime,tmpCurrent));
		// send lets the refresh fire only once; only a new Reset clears it, so if the panel is
		// hidden at the end, no request is made.
		if(tmpCurrent >= endTime && !send){
            send = true;
            if (GameObjectPool.Instance.Find("pvppanel").gameObject.active)
            {
                System.Action<ShooterResponse> cb = ((ShooterResponse response) =>
                {
                    // When the reply arrives, returns to STATE_PVP and passes the reply to
                    // MainUIHandler.CheckReward.
                    ShooterUIManager.Instance.Next("STATE_PVP");
                    MainUIHandler.CheckReward(response);
                });
                ShooterUIManager.Instance.Next("STATE_NET", ShooterClientPool.Instance.AddOrUpdateUser(null), cb);
            }
		}
	}
	
	public void Reset(ShooterResponse response){
        if (response == null)
        {
            return;
        }
        if (response.Code == (uint)ShooterRequest.Types.Type.GetRewardInfos
		    || response.Code == (uint)ShooterRequest.Types.Type.GetEnemies
		    || response.Code == (uint)ShooterRequest.Types.Type.PlayerContest
		    || response.Code == (uint)ShooterRequest.Types.Type.EnemiesContest)
        {
		    Items = response.RewardInfos.RewardInfoList.ToList(); 
		    System.Comparison<ShooterResponse.Types.RewardInfo> pvpRewardSort = delegate(ShooterResponse.Types.RewardInfo r1, ShooterResponse.Types.RewardInfo r2){
                // Rows sort by ascending RankMax; for example, 10, 1, 100 become 1, 10, 100.
                return r1.RankMax - r2.RankMax;
            };
		    Items.Sort(pvpRewardSort);
		    startTime = response.RewardInfos.StartTime;
		    endTime = response.RewardInfos.EndTime;
		    serverCurrentTime = response.RewardInfos.CurrentTime;
		    // Pairs the local real time with serverCurrentTime so Update can add the time elapsed
		    // since this reply.
		    tmpTime = Time.realtimeSinceStartup;
		    send = false;
		    Reset ();
		    uiTable.Reposition();
		    // Outside STATE_PVP_PRIZE, the rebuilt rows are hidden.
		    if(!"STATE_PVP_PRIZE".Equals(ShooterUIManager.Instance.currentStateName)){
				for(int count = 0; count < views.Count;count++){
					views[count].SetActiveRecursively(false);
				}
		    }
		}
	}
	
	#region implemented abstract members of AbsListAdapter
	public override void ResetView (int index, GameObject view)
	{
		ShooterResponse.Types.RewardInfo rewardInfo = GetItem (index);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_label01/weeklyprize_01_txt02"), rewardInfo.Title);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_prizetxt01"), rewardInfo.Contents);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_enemyicon1"), rewardInfo.Icon, true);
        // Each row shows exactly three rewards, read from slots 0, 1 and 2.
        ShooterResponse.Types.Reward r1 = rewardInfo.Rewards.GetReward(0);
        ShooterResponse.Types.Reward r2 = rewardInfo.Rewards.GetReward(1);
        ShooterResponse.Types.Reward r3 = rewardInfo.Rewards.GetReward(2);
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof01/weeklyprize_01_prize01"), r1.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof01/weeklyprize_01_prizenub01"), r1.ItemCount.ToString());
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof02/weeklyprize_01_prize01"), r2.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof02/weeklyprize_01_prizenub01"), r2.ItemCount.ToString());
        NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "weeklyprize_01_panelprizeinof03/weeklyprize_01_prize01"), r3.ItemIcon, true);
        NGUIRes.SetText(GetViewComponent<UILabel>(view, "weeklyprize_01_panelprizeinof03/weeklyprize_01_prizenub01"), r3.ItemCount.ToString());
    }
	#endregion

	private void OnRecv(ShooterResponse response){
		Reset (response);
	}
}
