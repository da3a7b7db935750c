/*
 * Runs the enemy side of a mission. It loads the mission's AI entries, builds one object pool per
 * distinct prefab path, and lets each entry call Spawn when its generation condition fires. Spawn
 * requests pass through a 0.1-second throttle; NewCombatant then takes a pooled object, places it
 * at the entry's spawn point and configures it by controller type, including PVP stat scaling and
 * weapon creation. The base CampCommander keeps the combatant list, event subscriptions, shared
 * count and kill keys in GameContext, and cooldown and lock tickers that gate messages. Deaths add
 * rewards and kill counters and, once every required entry has spawned and no non-hostage
 * combatant remains, post a delayed win.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Scenes;
using Jalrinor.Times;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICampCommander : CampCommander
{
    #region Constants
    public const int groupCount = 100; //组的个数
    public const int characCount = 100; //后台角色的个数
    #endregion

    #region 对象池
    /// <summary>
    /// Pools keyed by each entry's characterInfo.path; WarmUpC fills them and NewCombatant reads
    /// them. Stays null when the mission has no AI entries.
    /// </summary>
    public Dictionary<string, GameObjectRecycle> gorDict;
    #endregion


    #region 属性
    /// <summary>
    /// True once every entry is marked generated, with two exemptions: an ungenerated entry whose
    /// gen_condition contains carrier_gen, and any entry tagged Hostage, whatever its state.
    /// OnCombatantEvent combines it with GetAvailableCount to decide a win.
    /// </summary>
    public override bool Done
    {
        get
        {
            var done = true;
            for (int i = 0; i < aiInfos.Count; i++)
            {
                var ai = aiInfos[i];
                // An unspawned entry gated on carrier_gen is skipped, so it does not hold up
                // completion.
                if (!ai.generated && ai.gen_condition.Contains("carrier_gen")) continue;
                if (ai.tag.Contains("Hostage")) continue;
                if(!ai.generated)
                {
                    return false;
                }
            }
            return done;
        }
    }
    #endregion

    /// <summary>
    /// Mission AI entries from ShooterData; each one listens for its generation condition and calls
    /// Spawn.
    /// </summary>
    public List<AIInfo> aiInfos;
    /// <summary>
    /// Cleared by Disable; while false, Spawn drops generation callbacks.
    /// </summary>
    private bool isEnabled = true;
    //生成个数
    public int spawned;
    /// <summary>
    /// Time.time of the last spawn that passed the throttle in SpawnC.
    /// </summary>
    private float spawnTime;
    /// <summary>
    /// Number of PVP soldiers configured so far. A value of 0 selects the first-team stats in
    /// NewCombatant, and any later value enables the random skip.
    /// </summary>
    private int pvpCount;
    public override void Awake()
    {
        base.Awake();
        // Enemy commanders fight for Camp1, and AddCombatant stamps this camp onto every item of
        // each spawned combatant.
        camp = Camp.Camp1;
    }

    private void Start()
    {
       // Warm-up runs as a coroutine, so pool creation spreads across frames instead of stalling
       // Start.
       WarmUp();
    }

    void OnDestroy()
    {
        // aiInfos is null until WarmUpC has loaded it, so destruction before then has nothing to
        // unsubscribe.
        if (aiInfos != null)
        {
            for (int i = 0; i < aiInfos.Count; i++)
            {
                var info = aiInfos[i];
                info.StopListeningGen();
            }
        }
    }

    void WarmUp()
    {
        StartCoroutine(WarmUpC());
    }
    IEnumerator WarmUpC()
    {
        // Several entries can share one prefab, so paths are collected into a set and each pool is
        // built once.
        var pathSet = new HashSet<string>();
        aiInfos = ShooterData.Instance.GetMissionAIInfos();
        if (aiInfos != null)
        {
            gorDict = new Dictionary<string, GameObjectRecycle>();
            for (int i = 0; i < aiInfos.Count; i++)
            {
                var aiInfo = aiInfos[i];
                pathSet.Add(aiInfo.characterInfo.path);
            }
            //添加对象池
            foreach (var path in pathSet)
            {
                if (!string.IsNullOrEmpty(path))
                {
                    // The pool object is a child of this commander, named after the last path
                    // segment; for example, Prefabs/Enemy/enemy_01 gives enemy_01_recycle.
                    var gor = new GameObject(path.Substring(path.LastIndexOf("/") + 1) + "_recycle") { transform = { parent = transform } }.AddComponent<GameObjectRecycle>();
                    // The instantiated template is what the pool copies from. If it fails to load,
                    // no pool is registered for this path.
                    gor.origGo = ResManager.Instantiate<GameObject>(path);
                    if (gor.origGo != null)
                    {
                        // Enemies and bosses get a max of 12 pooled copies and carriers get 1;
                        // other prefabs keep the pool's default max.
                        if (path.Contains("enemy") || path.Contains("boss"))
                        {
                            gor.max = 12;
                        }
                        else if (path.Contains("carrier"))
                        {
                            gor.max = 1;
                        }
                        gor.WarmUp();
                        // The template itself is hidden, so only retained copies appear in the
                        // scene.
                        gor.origGo.SetActiveRecursively(false);
                        gorDict.Add(path, gor);
                        // Four idle frames after each pool spread the instantiation cost over
                        // time.
                        yield return null;
                        yield return null;
                        yield return null;
                        yield return null;
                    }
                }
            }
            // Extra idle frames before generation starts, after every pool has been built.
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            // Every entry is stopped and recalculated in this loop before any entry starts
            // listening in the next one, so no Spawn callback is registered while CalcGen is still
            // running over the list.
            for (int i = 0; i < aiInfos.Count; i++)
            {
                var aiInfo = aiInfos[i];

                if(aiInfo != null)
                {
                    aiInfo.StopListeningGen();

                    aiInfo.CalcGen();
                }
            }
            for (int i = 0; i < aiInfos.Count; i++)
            {
                var aiInfo = aiInfos[i];
                if (aiInfo != null)
                {
                    // From here on, each entry calls Spawn when its generation condition is met.
                    aiInfo.StartListeningGen(Spawn);
                }
            }
        }
    }

    /// <summary>
    /// Base removal runs first. The per-group and per-character kill counters below are incremented
    /// for every IAIInfo passed in, including disappearances and hostages that the base leaves in
    /// the list.
    /// </summary>
    public override void RemoveCombatant(AbsCombatantController combatant)
    {
        base.RemoveCombatant(combatant);
        if (combatant is IAIInfo)
        {
            var info = ((IAIInfo)combatant).Info;
            // The key is group_ plus the converted group_id plus _killed; the lambda adds one to
            // the stored value.
            var groupKey = "group_" + info.group_id.FloatStrToIntStr() + "_killed";
            Singleton<GameContext>.Instance.SetKv<int>(groupKey, (groupKilled) => { return groupKilled + 1; });
            Singleton<GameContext>.Instance.SetKv<int>(info.character_id + "_killed", (killed) => { return killed + 1; });
        }
    }
    /// <summary>
    /// Replaces the base handler instead of calling it, so rewards are added once here, followed by
    /// the win check.
    /// </summary>
    public override void OnCombatantEvent(AbsItemController<CombatantStateType> combatant, CombatantStateType itemStateType)
    {
        switch (itemStateType)
        {
            case CombatantStateType.Die:

                var controller = (AbsCombatantController)combatant;

                Singleton<GameContext>.Instance.player_exp_tmp += controller.characterInfo.exp;
                Singleton<GameContext>.Instance.player_money_tmp += controller.characterInfo.money;

                RemoveCombatant(controller);
                // A win needs no required entry still pending, with only hostages or nothing left
                // in the list.
                if (Done && GetAvailableCount() <= 0)
                {
                    // Mission type 5 is the PVP mode, which posts its own win state.
                    if (SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type == 5)
                    {
                        //PVP，敌方死亡
                        SingletonScript<Handler>.Instance.HandleDelay((_) =>
                        {
                            GameManager.Post(GameEvent.GameEventType.GameOver, "STATE_PVP_WIN");
                        }, 0.1f);
                    }
                    else
                    {
                        // The win is posted after a short delay: 0.3 seconds when a soldier died,
                        // 0.1 seconds for other combatants.
                        SingletonScript<Handler>.Instance.HandleDelay((_) =>
                        {
                            GameManager.Post(GameEvent.GameEventType.GameOver, "STATE_WIN");
                        }, controller is AISoldierController ? .3f : .1f);
                    }
                }
                // On a high system level, each death also reports one step of quest progress to
                // the platform.
                if (SysInfoManager.IsSysLevelHigh)
                {
                    Platform.UpdateQuest("QUEST_ID_PLACEHOLDER", 1);
                }
                break;
            // Combatants that leave without dying are removed with no reward and no win check.
            case CombatantStateType.Disappear:
            case CombatantStateType.DisappearFailed:
                RemoveCombatant((AbsCombatantController)combatant);
                break;
        }
    }

    #region 生能相关
    //生成怪物
    public virtual void Spawn(AIInfo aiInfo)
    {
        // After Disable, generation callbacks are dropped and those entries are not marked
        // generated here.
        if (isEnabled)
        {
            StartCoroutine(SpawnC(aiInfo));
        }
    }
    /// <summary>
    /// spawned counts requests as they arrive, before the throttle delays them.
    /// </summary>
    public IEnumerator SpawnC(AIInfo aiInfo)
    {
        if (aiInfo != null)
        {
            spawned++;

            lock (combatants)
            {
                // Waits frame by frame until 0.1 seconds have passed since the last accepted
                // spawn, so two requests in the same frame appear about 0.1 seconds apart.
                while (Time.time - spawnTime < 0.1f)
                {
                    yield return null;
                }
                spawnTime = Time.time;
            }
            // The entry counts as generated only once it appears, so Done stays false while it
            // waits behind the throttle.
            aiInfo.generated = true;
            // AddCombatant ignores null, so entries that NewCombatant skips, or that turn out to
            // be oil drums, are marked generated but not tracked.
            AddCombatant(NewCombatant(aiInfo));
            yield return null;
        }
    }

    /// <summary>
    /// Registers a combatant whose object was created elsewhere. Objects without an
    /// AbsCombatantController add nothing.
    /// </summary>
    public virtual void PostSpawn(AIInfo aiInfo, GameObject go)
    {
        if (go != null)
        {
            var controller = go.GetComponent<AbsCombatantController>();
                AddCombatant(controller);
        }
    }
    
    /// <summary>
    /// Takes a pooled object for the entry, moves it to the entry's mission point and configures it
    /// by controller type. Returns null when the entry or its characterInfo is missing, when an oil
    /// prefab is requested on a low system level, when the PVP skip fires, when the pool yields no
    /// object, and for oil drums, which have no combatant controller.
    /// </summary>
    public AbsCombatantController NewCombatant(AIInfo aiInfo)
    {
        if (aiInfo == null || aiInfo.characterInfo == null)
        {
            return null;
        }
        // The mission point supplies both the spawn position and the cover assigned to the
        // combatant.
        var spawnGo = SingletonScript<MissionTerrain>.Instance.FindMissionPoint(aiInfo.spawn_id).gameObject;
        // Equivalent to a high system level or a path without oil, so low-level systems skip oil
        // prefabs.
        if (SysInfoManager.IsSysLevelHigh || (!SysInfoManager.IsSysLevelHigh && !aiInfo.characterInfo.path.Contains("oil")))
        {
            var playingScene = SceneManager.Instance.GetSceneParam("ShooterPlaying") as PlayingSceneParam;
            GameObjectRecycle.GoRecycleItem recycleItem = null;
            // From the second PVP soldier on, each request has a 50% chance to produce nothing
            // while still marking the entry generated, so Done is not held back.
            if (playingScene != null
               && playingScene.missionInfo.type == 5
               && playingScene.enemyInfo != null
               && pvpCount > 0
               && Random.value > 0.5f)
            {
                aiInfo.generated = true;
            }
            else
            {
                // The lookup by characterInfo.path relies on WarmUpC having registered a pool for
                // that path.
                recycleItem = gorDict[aiInfo.characterInfo.path].Retain();
            }

            // Without a retained object, the entry gets no combatant and null is returned.
            if (recycleItem != null && recycleItem.go != null)
            {
                var go = recycleItem.go;
                go.SetActiveRecursively(true);
                // The object is renamed to the entry ID and reparented under this commander.
                go.name = aiInfo.ID;
                go.transform.parent = transform;
                go.transform.position = spawnGo.transform.position;
                var combatant = go.GetComponent<AbsCombatantController>();
                if (combatant != null)
                {
                    combatant.CurrentBlindage = spawnGo.GetComponent<AbsBlindage>();
                    // The controller keeps its recycle item, which links it to the pool slot it
                    // came from.
                    combatant.recycleItem = recycleItem;
                    // Mission points carried on the prefab are re-enabled for the new spawn.
                    var missionPoints = combatant.GetComponentsInChildren<MissionPoint>();
                    if (missionPoints != null && missionPoints.Length > 0)
                    {
                        for (var j = 0; j < missionPoints.Length; j++)
                        {
                            missionPoints[j].enabled = true;
                        }
                    }
                }
                else
                {
                    // Objects without a combatant controller may be oil drums, which get this
                    // camp, the characterInfo and the recycle item.
                    var oilDrumController = go.GetComponentInChildren<OilDrumController>();
                    if (oilDrumController != null)
                    {
                        oilDrumController.camp = camp;
                        oilDrumController.characterInfo = ClassHelper.DeepClone(aiInfo.characterInfo);
                        oilDrumController.recycleItem = recycleItem;
                    }
                }
                // Applies configuration to the controller according to its concrete type: soldier,
                // carrier or UAV.
                ShooterMessageHelper.OnType(combatant)
                    .Case((AISoldierController controller) =>
                    {
                        var scene = SceneManager.Instance.GetSceneParam("ShooterPlaying") as PlayingSceneParam;


                        var navMeshAgent = controller.GetComponent<NavMeshAgent>();
                        if (navMeshAgent != null)
                        {
                            navMeshAgent.enabled = false;
                        }
                        controller.Info = null;
                        controller.Info = aiInfo;
                        // Generation and warning timers are zeroed before CalcAI recomputes the
                        // entry's AI data for this spawn.
                        controller.Info.generateTime = 0;
                        controller.Info.warningTime = 0;
                        controller.Info.CalcAI();

                        // PVP soldiers take their name, weapons, level and stats from the
                        // opponent's enemyInfo. The first gets full strength and later ones get a
                        // scaled-down version.
                        if (scene != null && scene.missionInfo.type == 5 && scene.enemyInfo != null)
                        {
                            if (pvpCount == 0)
                            {
                                //第一队
                                var levelup = ShooterData.Instance.SelectAll<Levelup>()[scene.enemyInfo.Level - 1];
                                // Levelup rows are indexed by Level - 1, so level 1 reads the
                                // first row.
                                aiInfo.characterInfo.name = scene.enemyInfo.Name;
                                aiInfo.characterInfo.weapon1 = scene.enemyInfo.Weapon1;
                                aiInfo.characterInfo.weapon2 = scene.enemyInfo.Weapon2;
                                var weaponInfo = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon1);
                                var weaponInfo2 = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon2);
                                var weaponLevels = scene.enemyInfo.Weapon1Levels.Split(',');
                                var weapon2Levels = scene.enemyInfo.Weapon2Levels.Split(',');

                                // Weapon power is power_init times (1 + the sum of the first four
                                // comma-separated upgrade levels × power_up_percent), truncated to
                                // int. For example, 100 with levels 1,2,3,4 and 0.05 gives 100 ×
                                // 1.5 = 150. Fewer than four levels, or a non-integer level, makes
                                // this throw.
                                var power1 = (int)(weaponInfo.power_init * (1.0f + (int.Parse(weaponLevels[0]) +
                                                                                    int.Parse(weaponLevels[1]) +
                                                                                    int.Parse(weaponLevels[2]) +
                                                                                    int.Parse(weaponLevels[3])) * weaponInfo.power_up_percent));

                                var power2 = (int)(weaponInfo2.power_init * (1.0f + (int.Parse(weapon2Levels[0]) +
                                                                                    int.Parse(weapon2Levels[1]) +
                                                                                    int.Parse(weapon2Levels[2]) +
                                                                                    int.Parse(weapon2Levels[3])) * weaponInfo2.power_up_percent));
                                // First team: power is the sum of both weapons, and atk is that
                                // sum divided by 15 with integer division, so 300 gives atk 20. hp
                                // is the level row's hp unchanged.
                                aiInfo.characterInfo.power = power1 + power2;
                                aiInfo.characterInfo.atk = (power1 + power2) / 15;

                                aiInfo.characterInfo.hp = levelup.hp * 1;
                                aiInfo.characterInfo.level = scene.enemyInfo.Level; 
                            }
                            else
                            {
                                //第二队
                                var levelup = ShooterData.Instance.SelectAll<Levelup>()[scene.enemyInfo.Level - 1];
                                aiInfo.characterInfo.name = scene.enemyInfo.Name + string.Empty;
                                aiInfo.characterInfo.weapon1 = scene.enemyInfo.Weapon1;
                                aiInfo.characterInfo.weapon2 = scene.enemyInfo.Weapon2;
                                var weaponInfo = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon1);
                                var weaponInfo2 = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon2);
                                var weaponLevels = scene.enemyInfo.Weapon1Levels.Split(',');
                                var weapon2Levels = scene.enemyInfo.Weapon2Levels.Split(',');

                                var power1 = (int)(weaponInfo.power_init * (1.0f + (int.Parse(weaponLevels[0]) +
                                                                                    int.Parse(weaponLevels[1]) +
                                                                                    int.Parse(weaponLevels[2]) +
                                                                                    int.Parse(weaponLevels[3])) * weaponInfo.power_up_percent));

                                var power2 = (int)(weaponInfo2.power_init * (1.0f + (int.Parse(weapon2Levels[0]) +
                                                                                    int.Parse(weapon2Levels[1]) +
                                                                                    int.Parse(weapon2Levels[2]) +
                                                                                    int.Parse(weapon2Levels[3])) * weaponInfo2.power_up_percent));

                                // Later teams are weaker: a combined power of 300 gives power 50
                                // and atk 1, and hp is a quarter of the level row's hp.
                                aiInfo.characterInfo.power = (power1 + power2) / 6 ;
                                aiInfo.characterInfo.atk = (power1 + power2) / 160;

                                aiInfo.characterInfo.hp = levelup.hp / 4;

                                aiInfo.characterInfo.level = scene.enemyInfo.Level; 
                            }
                            // Counts each configured PVP soldier, which switches later ones to
                            // second-team stats and enables the random skip above.
                            pvpCount++;
                        }

                        // The controller receives a DeepClone of the entry's characterInfo, taken
                        // after the PVP values were written into the entry.
                        controller.characterInfo = ClassHelper.DeepClone(aiInfo.characterInfo);
                        if (SysInfoManager.IsSysLevelHigh)
                        {
                            controller.characterInfo.currentHp = controller.characterInfo.hp;
                        }
                        else
                        {
                            // A low system level starts soldiers at a third of their hp; for
                            // example, 300 becomes 100.
                            controller.characterInfo.currentHp = controller.characterInfo.hp / 3;
                        }
                        controller.InitAnimInfo();
                        // TNT soldiers hold a TNT prefab in the left hand and get no weapons.
                        // Their tag is enabled here before the restart.
                        if (controller.Info.tag.Equals("TNT"))
                        {
                            GameObject tntGo = ResManager.Instantiate<GameObject>("Prefabs/Enemy/TNT_01");
                            tntGo.transform.parent = controller.leftInfo.handTrans;
                            tntGo.transform.localPosition = Vector3.zero;
                            tntGo.transform.localEulerAngles = Vector3.zero;

                            if (controller.infoTag != null)
                            {
                                ((EnemyTag)controller.infoTag).characterInfo = controller.characterInfo;
                                ((EnemyTag)controller.infoTag).Enabled = true;
                                ((EnemyTag)controller.infoTag).Reset();
                            }
                            controller.Restart();
                        }
                        else
                        {
                            var weaponInfo = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon1);

                            var weaponInfo2 = ShooterData.Instance.GetDataItem<WeaponInfo>(aiInfo.characterInfo.weapon2);

                            if (weaponInfo != null)
                            {
                                // Weapons are created through callbacks, and the second is created
                                // only inside the first one's callback. Restart runs once the
                                // weapons for this soldier are attached.
                                AbsWeapon.CreateWeapon(weaponInfo.ID, (weapon) =>
                                {
                                    if (weapon == null) return;
                                    weapon.isRandomTrajectory = true;
                                    weapon.SetWeaponInfo(weaponInfo);
                                    controller.AddWeapon(weapon);
                                    controller.ChangeWeapon(weapon);
                                    if (weaponInfo2 != null)
                                    {
                                        AbsWeapon.CreateWeapon(weaponInfo2.ID, (w) =>
                                        {
                                            if (w == null) return;
                                            w.isRandomTrajectory = true;
                                            w.SetWeaponInfo(weaponInfo2);
                                            controller.AddWeapon(w);
                                            controller.ChangeWeapon(w);
                                            // Switching to the second weapon and back leaves the
                                            // first one equipped, with both in the inventory.
                                            controller.ChangeWeapon(weapon);
                                            if (controller.infoTag != null)
                                            {
                                                ((EnemyTag)controller.infoTag).characterInfo = controller.characterInfo;
                                                ((EnemyTag)controller.infoTag).Reset();
                                            }
                                            controller.Restart();
                                        });
                                    }
                                    else
                                    {
                                        if (controller.infoTag != null)
                                        {
                                            ((EnemyTag)controller.infoTag).characterInfo = controller.characterInfo;
                                            ((EnemyTag)controller.infoTag).Reset();
                                        }
                                        controller.Restart();
                                    }
                                });
                            }
                            else
                            {
                                // Without a primary weapon entry, the soldier restarts unarmed.
                                if (controller.infoTag != null)
                                {
                                    ((EnemyTag)controller.infoTag).characterInfo = controller.characterInfo;
                                    ((EnemyTag)controller.infoTag).Reset();
                                }
                                controller.Restart();
                            }
                        }
                    })
                    .Case((AICarrierController controller) =>
                    {
                        // Carriers start at full hp with a DeepClone of the entry's characterInfo.
                        var navMeshAgent = controller.GetComponent<NavMeshAgent>();
                        navMeshAgent.enabled = false;
                        controller.Info = aiInfo;
                        controller.characterInfo = ClassHelper.DeepClone(aiInfo.characterInfo);
                        controller.characterInfo.currentHp = controller.characterInfo.hp;
                        if (controller.infoTag != null)
                        {
                            ((EnemyTag)controller.infoTag).characterInfo = controller.characterInfo;
                            ((EnemyTag)controller.infoTag).Reset();
                        }
                        controller.Restart();
                    })
                    .Case((AIUavController controller) =>
                {
                    // UAV mesh renderers are switched back on for the spawn.
                    var renders = controller.GetComponentsInChildren<MeshRenderer>();
                    if (renders != null && renders.Length > 0)
                    {
                        for (var i = 0; i < renders.Length; i++)
                        {
                            renders[i].enabled = true;
                        }
                    }
                });
                return combatant;
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Stops further spawning and halts the behavior tree of every current combatant; combatants
    /// already spawned stay in the list.
    /// </summary>
    public void Disable()
    {
        isEnabled = false;
        for (int i = 0; i < combatants.Count; i++)
        {
            combatants[i].behaviorTree.StopBt();
        }
    }

    /// <summary>
    /// Hostages are left out, so a list holding only hostages counts as 0 and lets the win
    /// condition pass.
    /// </summary>
    public override int GetAvailableCount()
    {
        var ret = 0;
        for (int i = 0; i < combatants.Count; i++)
        {
            var com = combatants[i];
            if(com is AIHostageController)
            {
                continue;
            }
            ret++;
        }
        return ret;
    }

    /// <summary>
    /// Returns the first non-hostage combatant, or falls back to the base choice when there is
    /// none.
    /// </summary>
    public override AbsCombatantController GetAvailableOne()
    {
        for (int i = 0; i < combatants.Count; i++)
        {
            var com = combatants[i];
            if (com is AIHostageController)
            {
                continue;
            }
            return combatants[i];
        }
        return base.GetAvailableOne();
    }
}

/// <summary>
/// Base commander for one camp. It tracks the camp's combatants, publishes counts to GameContext,
/// and gates messages through per-type cooldown and lock tickers.
/// </summary>
public class CampCommander : MonoBehaviour, Jalrinor.Shooter.Messages.IMessageHandler
{
    public Camp camp;
    /// <summary>
    /// Combatants in this camp; AddCombatant and RemoveCombatant write its size to the
    /// og_enemy_count key.
    /// </summary>
    public List<AbsCombatantController> combatants = new List<AbsCombatantController>();
    /// <summary>
    /// Per-message cooldowns, started by Do and checked in CanDo.
    /// </summary>
    public KeyTickers<Jalrinor.Shooter.Messages.MessageType> messageTickers = new KeyTickers<Jalrinor.Shooter.Messages.MessageType>();
    /// <summary>
    /// Per-message locks owned by a locker object, set by Lock and released by Unlock.
    /// </summary>
    public KeyTickers<Jalrinor.Shooter.Messages.MessageType> messagelockers = new KeyTickers<Jalrinor.Shooter.Messages.MessageType>();

    #region 属性
    /// <summary>
    /// The base camp always reports done; AICampCommander overrides this.
    /// </summary>
    public virtual bool Done
    {
        get { return true; }
    }
    #endregion

    #region 生命周期
    public virtual void Awake()
    {
        // Cooldowns are Aim 1, UseGrenade 5, UseHeal 15 and UseRpg 15; lock durations on the same
        // keys are 2, 5, 15 and 15. CanDo refuses message types that have neither ticker.
        messageTickers.AddTicker(Jalrinor.Shooter.Messages.MessageType.Aim, 1.0f);
        messageTickers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseGrenade, 5.0f);
        messageTickers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseHeal, 15.0f);
        messageTickers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseRpg, 15.0f);

        //Lock
        messagelockers.AddTicker(Jalrinor.Shooter.Messages.MessageType.Aim, 2.0f);
        messagelockers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseGrenade, 5.0f);
        messagelockers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseHeal, 15.0f);
        messagelockers.AddTicker(Jalrinor.Shooter.Messages.MessageType.UseRpg, 15.0f);
    }

    public virtual void Update()
    {
        // Both ticker sets advance every frame, so cooldowns and locks run down.
        messageTickers.Update();
        messagelockers.Update();
    }
    #endregion

    #region 战斗者相关
    public virtual void AddCombatant(AbsCombatantController combatant)
    {
        // Null and already-listed combatants are ignored, so repeated adds do not subscribe twice.
        if (combatant != null && !combatants.Contains(combatant))
        {
            // Every AbsItem under the combatant gets this camp and commander.
            var items = combatant.GetComponentsInChildren<AbsItem>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].camp = camp;
                items[i].commander = this;
            }
            combatant.onItemEvent += OnCombatantEvent;
            combatants.Add(combatant);
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_count", combatants.Count);
        }
    }

    public virtual void RemoveCombatant(AbsCombatantController combatant)
    {
        if (combatants.Contains(combatant))
        {
            // Hostages are never removed here: they stay listed, stay subscribed and add no kill.
            if (combatant is AIHostageController) return;
            combatant.onItemEvent -= OnCombatantEvent;
            combatants.Remove(combatant);
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_count", combatants.Count);
            // og_enemy_killed goes up on every removal, including disappearances.
            Singleton<GameContext>.Instance.SetKv<int>("og_enemy_killed", (enermyKilled) => { return enermyKilled + 1; });
        }
    }

    public virtual AbsCombatantController RandomCombatant()
    {
        // Picks an index by truncating a float. With 3 combatants, the range 0 to 2.99 truncates
        // to 0, 1 or 2. Returns null when the list is empty.
        return combatants.Count > 0 ? combatants[(int)Random.Range(0.0f, combatants.Count - 0.01f)] : null;
    }

    /// <summary>
    /// A death adds the combatant's exp and money to the temporary player totals before removal;
    /// disappearances only remove.
    /// </summary>
    public virtual void OnCombatantEvent(AbsItemController<CombatantStateType> combatant, CombatantStateType itemStateType)
    {
        switch (itemStateType)
        {
            case CombatantStateType.Die:
                var controller = (AbsCombatantController)combatant;

                Singleton<GameContext>.Instance.player_exp_tmp += controller.characterInfo.exp;
                Singleton<GameContext>.Instance.player_money_tmp += controller.characterInfo.money;

                RemoveCombatant(controller);
                break;
            case CombatantStateType.Disappear:
            case CombatantStateType.DisappearFailed:
                RemoveCombatant((AbsCombatantController)combatant);
                break;
        }
    }
    #endregion

    #region 消息相关
    /// <summary>
    /// The current lock holder may act even during a cooldown. Otherwise a running cooldown refuses
    /// the request, and when the cooldown is idle the lock decides whether this locker may act.
    /// With no lock ticker for the type, the answer is false.
    /// </summary>
    public virtual bool CanDo(Jalrinor.Shooter.Messages.MessageType message, object locker)
    {
        var messageTicker = messageTickers.FindTicker(message);
        var messagelocker = messagelockers.FindTicker(message);
        if (messagelocker != null && messagelocker.IsRunning() && messagelocker.IsLocker(locker))
        {
            return true;
        }
        if (messageTicker != null && messageTicker.IsRunning())
        {
            return false;
        }
        if (messagelocker != null && messagelocker.IsVisitable(locker))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Starts the cooldown, so later requests for this type are refused until it ends, except from
    /// the lock holder.
    /// </summary>
    public virtual void Do(Jalrinor.Shooter.Messages.MessageType message)
    {
        messageTickers.Trigger(message);
    }
    public virtual void Lock(Jalrinor.Shooter.Messages.MessageType message, object locker)
    {
        messagelockers.Trigger(message, locker);
    }
    public virtual void Unlock(Jalrinor.Shooter.Messages.MessageType message, object locker)
    {
        messagelockers.Unlock(message);
    }
    #endregion

    #region 消息处理
    /// <summary>
    /// Forwards the message to every combatant, discards their results and returns default(T).
    /// </summary>
    public virtual T Handle<T>(Jalrinor.Shooter.Messages.IMessageHandler source, Jalrinor.Shooter.Messages.MessageType messageType, params object[] messages)
    {
        for (int i = 0; i < combatants.Count; i++)
        {
            combatants[i].Handle<T>(source, messageType, messages);
        }

        return default(T);
    }
    #endregion

    /// <summary>
    /// The base count includes every combatant.
    /// </summary>
    public virtual int GetAvailableCount()
    {
        return combatants.Count;
    }

    /// <summary>
    /// The base choice is the first combatant in the list.
    /// </summary>
    public virtual AbsCombatantController GetAvailableOne()
    {
        return combatants[0];
    }
}
