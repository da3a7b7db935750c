/*
 * Fills the PvP opponent list from server replies and starts a PvP fight when an opponent's fire
 * button is clicked. Start and OnDestroy attach OnRecv to the client's receive event and detach it
 * again. Reset accepts only enemy-list and contest replies, and only while a PvP-related state or
 * the pvppanel is showing; it then stores the player, sorts the enemies and redraws the list.
 * ResetView binds each row's fire button to OnFireClick with an Info object. OnFireClick builds an
 * ad-hoc PvP mission on a scene picked by GetScene.
 */
using UnityEngine;
using Jalrinor.UI;
using Jalrinor.Cs;
using com.veltevia.gameserver.shooter;
using Dev;
using System.Linq;
using System.Collections.Generic;
using Jalrinor.Excel;
using Jalrinor.Scenes;

public class PvpEnemiesAdapter : AbsListAdapter<ShooterResponse.Types.ShooterUser> {

	private ShooterResponse.Types.ShooterUser playerInfo;
	
	void Start(){
		ShooterClientPool.Instance.onRecv += OnRecv;
	}

	void OnDestroy(){
		ShooterClientPool.Instance.onRecv -= OnRecv;
	}
	
	public void Reset(ShooterResponse response){
		if(response == null){
			return;
		}
		if(response.Code == (uint)ShooterRequest.Types.Type.GetEnemies 
		   || response.Code == (uint)ShooterRequest.Types.Type.PlayerContest 
		   || response.Code == (uint)ShooterRequest.Types.Type.EnemiesContest){
			if("STATE_NET".Equals(ShooterUIManager.Instance.currentStateName)
                || "STATE_PVP".Equals(ShooterUIManager.Instance.currentStateName)
                || "STATE_PVP_SHOP".Equals(ShooterUIManager.Instance.currentStateName)
                || "STATE_PVP_REWARDED".Equals(ShooterUIManager.Instance.currentStateName)
                || GameObjectPool.Instance.Find("pvppanel").gameObject.active)
            {
                playerInfo = response.Player;
                Items = response.Enemies.EnemiesList.ToList(); 
                // Enemies with a negative rank go first, and the rest sort by ascending rank.
                // Example: ranks 5, -1, 2 end up as -1, 2, 5.
                System.Comparison<ShooterResponse.Types.ShooterUser> pvpEnemySort = delegate(ShooterResponse.Types.ShooterUser r1, ShooterResponse.Types.ShooterUser r2){
                    if(r1.Rank < 0){
                        return -1;
                    }else if(r2.Rank < 0){
                        return 1;
                    }else {
                        return (int)(r1.Rank-r2.Rank);
                    }
                };
                Items.Sort(pvpEnemySort);
                // The redraw runs only after both Items and playerInfo are set, because ResetView
                // reads both.
                Reset ();
            }
		}
	}
	
	#region implemented abstract members of AbsListAdapter
	public override void ResetView (int index, GameObject view)
	{
		ShooterResponse.Types.ShooterUser enemy = GetItem (index);
		if(enemy != null){
			WeaponInfo w1 = ShooterData.Instance.GetWeaponInfo(enemy.Weapon1);
			WeaponInfo w2 = ShooterData.Instance.GetWeaponInfo(enemy.Weapon2);
            NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvp_enemyname1"),string.Format("Name:{0}",enemy.Name));
            // Ranks are zero-based, so rank 0 displays as #1; a negative rank or one above 999999
            // shows as #999999+.
            NGUIRes.SetText(GetViewComponent<UILabel>(view, "pvp_enemylv1"), string.Format("#{0}", enemy.Rank < 0 || enemy.Rank > 999999 ? "999999+" :(enemy.Rank + 1).ToString()));
            NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvp_enemyrank1"),string.Format("Score:{0}",enemy.Score));
			// Power is the sum of the enemy's two weapons, looked up in local weapon data.
			NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvp_enemypower1"),string.Format("Power:{0}",w1.power+w2.power));
			NGUIRes.SetText(GetViewComponent<UILabel>(view,"pvp_enemyreward1/pvp_enemyreward1Text"),string.Format("+{0}",enemy.MedalReward.ToString()));
            NGUIRes.SetIcon(GetViewComponent<UISprite>(view,"pvp_enemyicon1"),ShooterData.GetMilitaryIcon(enemy.Rank),true);
			Info info = new Info();
			info.index = index;
			info.enemy = enemy;
			NGUIClick click = GetViewComponent<NGUIClick>(view,"pvp_enemyfire1/pvp_enemyfire1Button");
			// Old listeners are cleared before binding, so a reused view carries only this row's
			// Info.
			click.ClearListener();
			click.obj = info;
            click.onClick += OnFireClick;
		    // The revenge label is shown when this enemy's PublicId is among the player's
		    // challengers.
		    if(playerInfo.HasChallengers && playerInfo.Challengers.Contains(enemy.PublicId)){
		        GetViewComponent<UILabel>(view,"pvp_enemyreward1/pvp_Revenge01").enabled = true;
		    }else{
		        GetViewComponent<UILabel>(view,"pvp_enemyreward1/pvp_Revenge01").enabled = false;
		    }

		}
	}
	#endregion

	private void OnRecv(ShooterResponse response){
		Reset (response);
	}

    private static string[] sScenes = {
        "Terrain_Cargo_1-Cargo_3",
        "Terrain_Cargo_1-Cargo_4",
        "Terrain_Cargo_2-Cargo_1",
        "Terrain_Cargo_2-Cargo_2",
        "Terrain_City_1-City_3",
        "Terrain_City_1-City_4",
        "Terrain_City_2-City_1",
        "Terrain_City_2-City_2",
        "Terrain_Desert_1-Desert_1",
        "Terrain_Desert_1-Desert_2",
        "Terrain_Desert_2-Desert_3",
        "Terrain_Desert_2-Desert_4",
        "Terrain_Station_1-Station_1",
        "Terrain_Station_1-Station_2",
        "Terrain_Station_2-Station_3",
        "Terrain_Station_2-Station_4"
    };

    /// <summary>
    /// Loaded on the first SceneExist call and kept in this static field after that.
    /// </summary>
    static List<MissionGroup> missionGroups = null;
    private static string GetScene()
    { 
        // The float Range includes its max, so subtracting 0.01 from Length keeps the truncated
        // index below Length. With 16 scenes, the top value 15.99 becomes index 15.
        string scene = sScenes[(int)UnityEngine.Random.Range(0, sScenes.Length - 0.01f)];
        // Retries until a scene exists; with none downloaded the click fails and no fight starts.
        if (!sScenes.Any(SceneExist))
        {
            throw new System.InvalidOperationException("No PvP scene is downloaded");
        }
        while (!SceneExist(scene))
        {
            scene = sScenes[(int)UnityEngine.Random.Range(0, sScenes.Length - 0.01f)];
        }
        return scene;
    }

    /// <summary>
    /// Counts a scene as available when the loader gives no asset name or no mission group lists it
    /// among its download URLs. Otherwise, the isDownloaded result of the last matching group
    /// decides.
    /// </summary>
    private static bool SceneExist(string sceneName)
    {
        bool ret = true;
        if (missionGroups == null)
        {
            missionGroups = ShooterData.Instance.SelectAll<MissionGroup>();
        }
        string assetName = AssetBundleLoader.Instance.GetAssetBundleNameWithExt(sceneName);
        if (!string.IsNullOrEmpty(assetName))
        {
            for (int i = 0; i < missionGroups.Count; ++i)
            {
                MissionGroup Group = missionGroups[i];
                if (Group.download_urls.Contains(sceneName))
                {
                    ret = Group.isDownloaded();
                }
            }
        }
        return ret;
    }

    void OnFireClick(GameObject go, object obj)
    {
        Debug.Log("+++ PVP Fire Btn OnClick");
        try
        {
            Info info = (Info)obj;
            // Builds a one-off mission from fixed values: time 240, energy_cost 3, type 5 and the
            // three listed tasks. Init runs only after every field is set.
            MissionInfo missionInfo = new MissionInfo();
            missionInfo.ID = "MissionInfo_Pvp";
            missionInfo.name = "MissionInfo_Pvp";
            missionInfo.night_vision = false;
            missionInfo.mission_scene = GetScene();
            missionInfo.energy_cost = 3;
            missionInfo.time = 240;
            missionInfo.type = 5;
            missionInfo.win_trigger = string.Empty;
            missionInfo.lose_trigger = string.Empty;
            missionInfo.win_settlement = string.Empty;
            missionInfo.tasks = "TaskInfo_28,TaskInfo_29,TaskInfo_30";
            missionInfo.Init();
            Singleton<GameContext>.Instance.tmp_current_mission = missionInfo.ID;
            
            PlayingSceneParam param = new PlayingSceneParam();
            param.missionInfo = missionInfo;
            param.playerInfo = playerInfo;
            param.enemyInfo = info.enemy;
            // The parameter is stored under ShooterPlaying before the state switch, the key from
            // which the playing handler reads the mission.
            SceneManager.Instance.SetSceneParam("ShooterPlaying",param);
            ShooterUIManager.Instance.Next ("STATE_READY",missionInfo);
            Singleton<FlurryLogger>.Instance.PVP_Enemy_Level(info.index);
        }
        catch (System.Exception e)
        {
            Dev.Log.E(e);
        }
    }

	/// <summary>
	/// Payload attached to a fire button: the row index, which is passed to the logger, and the
	/// enemy to fight.
	/// </summary>
	public class Info{
		public int index;
		public ShooterResponse.Types.ShooterUser enemy;
	}
}
