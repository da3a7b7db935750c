/*
 * An enemy soldier controller that turns table-driven triggers and behavior-tree states into
 * movement, shooting, skills and death. Start sets up rage-scaled message tickers, up to three
 * skills, a head-anchored UI tag and an optional mask. Each frame Check advances the AI timers and
 * consumes the next trigger from the AI data. Most triggers become requests through ChangeState,
 * which only queues the next state on the behavior tree input. The tree then calls OnTick and
 * OnTransition to pick a coroutine, and TNT-tagged soldiers use a narrower set of states. The
 * skill coroutines share runningSkill, runningSkillDisposable and tmpWeapon with UseSkillCTran,
 * which undoes a half-finished skill when the skill state is left or the soldier dies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Cs;
using Jalrinor.Shooter.Skills;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Res;
using Jalrinor.Tasks;
using UniRx;
using Jalrinor.Effect;

/// <summary>
/// Combines the shared soldier behaviour of the base class with per-instance AI data in aiInfo, and
/// implements IAIInfo through the Info property.
/// </summary>
public class AISoldierController : AbsSoldierController, IAIInfo {
    [SerializeField]
    protected Jalrinor.Excel.AIInfo aiInfo;
    /// <summary>
    /// Info and aiInfo are the same field. Check, Start and IsSkillAvailable go through Info, while
    /// OnTick, DieC and the message cases read aiInfo directly. DieC sets the field to null after
    /// death, which makes Check stop for this soldier.
    /// </summary>
    public Jalrinor.Excel.AIInfo Info {
        get {
            return aiInfo;
        }
        set {
            aiInfo = value;
        }
    }

    /*
     * ui
     */
    [HideInInspector]
    public AbsUITag infoTag;

		/*
     * ai data
     */
    public AbsBlindageGroup blindageGroup;

		public DummyLookAt dummyLookAt;
		public LookAt lookAt;

		/// <summary>
		/// Set while a grenade, RPG or heal skill runs and cleared when that skill ends normally.
		/// UseSkillCTran reads it to hide the projector and the grenade held in the hand if the
		/// skill is cut short.
		/// </summary>
		public AbsSkill runningSkill;

    /// <summary>
    /// The per-frame subscription that keeps a skill's projector on its target point. It is
    /// disposed either at the normal end of the skill or by UseSkillCTran.
    /// </summary>
    public IDisposable runningSkillDisposable;

    /// <summary>
    /// The weapon held before UseRpg swapped in the rocket launcher. UseSkillCTran re-equips it and
    /// clears it.
    /// </summary>
    public AbsWeapon tmpWeapon;

    public override void Start() {
        // Each ticker period is a random base divided by rage, so more rage gives shorter periods.
        // For example, a base of 12 with rage 0.5 gives 24 seconds, and with rage 2 it gives 6
        // seconds. In float arithmetic a rage of zero gives an infinite period.
        messageTickers.AddTicker(MessageType.Aim, 1 * UnityEngine.Random.Range(3f, 30f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseGrenade, 1 * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseRpg, 1 * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);
        messageTickers.AddTicker(MessageType.UseHeal, 1 * UnityEngine.Random.Range(10f, 20f) / characterInfo.rage);

        // Resets generateTime so that timed triggers count from the moment this soldier starts.
        // CalcAI is run before the first Check reads any trigger.
        if(Info != null)
        {
            Info.generateTime = 0f;
            Info.CalcAI();
        }

        // Each of the three skill slots is looked up on its own. A slot whose lookup returns null
        // is skipped, so a soldier can end up with zero to three skills.
        SkillInfo skillInfo1 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_1);
        if (skillInfo1 != null) {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo1);
            AddSkill(skill);
        }
        SkillInfo skillInfo2 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_2);
        if (skillInfo2 != null) {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo2);
            AddSkill(skill);
        }
        SkillInfo skillInfo3 = ShooterData.Instance.GetDataItem<SkillInfo>(characterInfo.SkillInfo_ID_3);
        if (skillInfo3 != null) {
            AbsSkill skill = AbsSkill.CreateSkill(skillInfo3);
            AddSkill(skill);
        }

        characterInfo.currentHp = Get<int>("HP");
        int missionType = Jalrinor.Cs.SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type;
        // The high or low detail tag prefab is chosen by system level. The clone is put under the
        // template's parent so it lives in the same UI tree. Assigning transform.parent keeps the
        // world rotation and scale, so both are reset afterwards.
        GameObject uiTagPt = GameObjectPool.Instance.Find(SysInfoManager.IsSysLevelHigh ? "enemy_info_02panel" : "enemy_info_01panel");
        GameObject go = Instantiate(uiTagPt) as GameObject;
        go.transform.parent = uiTagPt.transform.parent;
        go.transform.eulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.GetComponent<UIAnchor>().enabled = true;

        // The tag follows the UITag child under the head bone. The seventh argument is true only
        // on snipe missions where neither the assault nor the sniper flag is set and the bomber
        // and grenade counts are not positive. The last argument is whether the mission is a snipe
        // mission.
        infoTag = new EnemyTag(this, Camera.main, transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/UITag"), go, characterInfo, Info, missionType == MissionType.Snipe && !Singleton<GameContext>.Instance.og_assault_used && !Singleton<GameContext>.Instance.og_sniper_used && Singleton<GameContext>.Instance.og_bomber_used <= 0 && !(Singleton<GameContext>.Instance.og_grenade_used > 0), missionType == MissionType.Snipe);
        // TNT carriers show their tag from the start. Other soldiers show it only while aimed at,
        // through the Aimed case in Handle.
        if ("TNT".Equals(aiInfo.tag))
            infoTag.Enabled = true;
        // ATK is registered as a lambda, so every read returns the current atk value rather than a
        // copy taken at start.
        valueDict.Register<int>("ATK", () => { return characterInfo.atk; });

        // base.Start runs only after the tickers, skills and tag exist. SetAnimInfo then also
        // re-parents the current weapon to the right hand through the ChangeWeapon override.
        base.Start();
        SetAnimInfo(rightInfo);
        string[] masks = characterInfo.mask_list.Split(',');
        if(masks.Length > 0) {
            // Random.Range with float bounds returns a value below Length minus 0.1, and the cast
            // truncates it. With three masks the value lies in [0, 2.9), which gives index 0, 1 or
            // 2. An empty entry or one containing "none" means no mask is added.
            string url = masks[(int)UnityEngine.Random.Range(0, masks.Length - 0.1f)];
            Transform headTrans = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
            if (!string.IsNullOrEmpty(url) && !url.Contains("none")) {
                string pt = "Prefabs/Enemy/mask/" + url;
                GameObject maskPt = ResManager.Instantiate(pt) as GameObject;
                maskPt.transform.parent = headTrans;
                maskPt.transform.localPosition = Vector3.zero;
                maskPt.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    public override void Update() {
        base.Update();
        // Check runs after base.Update, so the trigger logic sees the state this frame has already
        // settled.
        Check();
    }

    /// <summary>
    /// Unity calls LateUpdate after Update and after animation, so the tag moves with the head
    /// bone's final pose for the frame.
    /// </summary>
    public virtual void LateUpdate() {
        if (null != infoTag) {
            infoTag.Update();
        }
    }

    public override void OnDestroy() {
        if (null != infoTag) { 
            infoTag.OnDestroy();
        }
    }

    /// <summary>
    /// Nothing switches here. The request is written to the tree input's NextEnum and messages for
    /// the tree to pick up. Once Die is the last, current or next state, every request is dropped,
    /// so no later trigger or message can replace a death. Requests are also dropped when there is
    /// no tree or no input.
    /// </summary>
    public override void ChangeState(CombatantStateType itemStateType, params object[] messages) {
        if (behaviorTree != null && behaviorTree.input != null && behaviorTree.input.LastEnum != CombatantStateType.Die && behaviorTree.input.CurrentEnum != CombatantStateType.Die && behaviorTree.input.NextEnum != CombatantStateType.Die) {
            behaviorTree.input.NextEnum = itemStateType;
            behaviorTree.input.messages = messages;
        }
    }

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages) {
        switchMessage.Case<AbsCombatantController, AbsShooterHit>(MessageType.Damaged, (item, hit) => {

        }).Case<bool>(MessageType.Aimed, () => {
            int missionType = Jalrinor.Cs.SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type;
            // On snipe missions a scannable tag appears only while the sniper camera action is
            // running, and a non-scannable tag appears whatever the camera is doing. A dead
            // soldier's tag is never re-enabled by being aimed at.
            if (missionType == MissionType.Snipe) {
                if (infoTag != null) {
                    if (infoTag is EnemyTag && ((EnemyTag)infoTag).isScannable && SingletonScript<CameraAction>.Instance.IsCameraAction(typeof(SniperAction)) && CurrentEnum != CombatantStateType.Die) {
                        infoTag.Enabled = true;
                    } else if (infoTag is EnemyTag && !((EnemyTag)infoTag).isScannable && CurrentEnum != CombatantStateType.Die) {
                        infoTag.Enabled = true;
                    }
                }
            }else {
                if (infoTag != null && CurrentEnum != CombatantStateType.Die) {
                    infoTag.Enabled = true;
                }
            }
            // The Aimed ticker is triggered on every Aimed message, whether or not the tag became
            // visible. The case returns true.
            messageTickers.Trigger(MessageType.Aimed);
            return true;
        }).Case(MessageType.UnAimed, () => {
            if (null != infoTag) {
                infoTag.Enabled = false;
            }
        }).Case(MessageType.AimedExtra, () => {
            return false;
        }).Case(MessageType.Warning, () => {
            // Only a patrolling soldier reacts. Marking the tag non-scannable makes later Aimed
            // messages show it without the sniper camera, and isWarned starts the warningTime
            // clock in Check.
            if(CurrentEnum == CombatantStateType.Patrol) {
                ((EnemyTag)infoTag).isScannable = false;
                Info.isWarned = true;
                // The delay is a random value between 0 and 1 second, so warned soldiers do not
                // all break off at the same moment. After it, the soldier restarts in Goto toward
                // the cover at the nearest mission point.
                SingletonScript<Handler>.Instance.HandleDelay((message) => {
                    MissionPoint mp = SingletonScript<MissionTerrain>.Instance.FindNearest(gameObject);
                    RestartWithState(CombatantStateType.Goto, mp.GetComponent<AbsBlindage>());
                }, UnityEngine.Random.value);
            }
        }).Case(MessageType.IsTarget, () => {
            // Only soldiers whose AI tag is exactly "Target" answer true.
            if (aiInfo != null && "Target".Equals(aiInfo.tag))
                return true;
            return false;
        });

        // The cases above run first, and the message is then always passed to the base handler as
        // well.
        base.Handle(source, switchMessage, messages);
    }

    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input) {
        IEnumerator coroutine = null;
        // A TNT carrier only knows Goto, Idle, Init, Die and TNT. Goto also needs its first
        // message to be an AbsBlindage. Any other state gives no coroutine and does not fall back
        // to the base class.
        if ("TNT".Equals(aiInfo.tag)) {
            switch (stateType) {
                case CombatantStateType.Goto:
                    if (input.messages != null && input.messages.Length >= 1 && input.messages[0] is AbsBlindage) {
                        coroutine = GotoC((AbsBlindage)input.messages[0]);
                    }
                    break;

                case CombatantStateType.Idle:
                    coroutine = IdleC();
                    break;

                case CombatantStateType.Init:
                    coroutine = Init();
                    break;

                case CombatantStateType.Die:
                    coroutine = DieC(input.messages);
                    break;
                case CombatantStateType.TNT:
                    coroutine = TNTC();
                    break;
            }
        }else {
            switch (stateType) {
                case CombatantStateType.Patrol:
                    coroutine = PatrolC();
                    break;
                case CombatantStateType.Idle1:
                    coroutine = Idle1C();
                    break;
            }

            // For other soldiers, Patrol and Idle1 are handled here and every other state falls
            // back to base.OnTick.
            if(coroutine == null)
                coroutine = base.OnTick(stateType, input);
        }

        // onItemEvent is raised only when a coroutine was found for the state. The chosen
        // coroutine is then stepped inline, so its yields pass straight through to the tree that
        // drives OnTick. When no coroutine was found, the method waits a single frame.
        if(coroutine != null) {
            if (onItemEvent != null) {
                onItemEvent.Invoke(this, stateType);
            }

            while (coroutine.MoveNext()) {
                yield return coroutine.Current;
            }
        }else {
            yield return null;
        }
    }

    public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input) {
        IEnumerator coroutine = null;

        // Attack and Aim share the same cleanup, which turns off aiming and the sniper laser.
        // UseSkill gets the skill cleanup. Every other state only waits a frame.
        switch (stateType) {
            case CombatantStateType.Attack:
                coroutine = AttackCTran();
                break;
            case CombatantStateType.Aim:
                coroutine = AttackCTran();
                break;
            case CombatantStateType.UseSkill:
                coroutine = UseSkillCTran();
                break;
        }

        if (coroutine != null) {
            while (coroutine.MoveNext()) {
                yield return coroutine.Current;
            }
        } else {
            yield return null;
        }
    }

    public virtual void Check() {
        // Stops once the AI data is gone or the soldier is dead. Both clocks use the game's own
        // delta time. warningTime grows only after a Warning, while generateTime always grows.
        if (Info != null && CurrentEnum != CombatantStateType.Die) {
            if (Info.isWarned)
                Info.warningTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;
            Info.generateTime += SingletonScript<GameManager>.Instance.DeltaTimeGame;

            // At most one trigger is handled per frame. A trigger is marked triggered only in the
            // branches that act on it.
            Jalrinor.Excel.AIInfo.AbsAITrigger trigger = Info.NextTrigger();
            if (trigger != null) {
                switch (trigger.actionName) {
                    // Disappear and Disappear_failed behave the same apart from the event name
                    // they publish and the state their commander is told of (it drops the soldier).
                    // Leaving the cover before release frees it for other soldiers, and the
                    // soldier goes back to the pool without playing a death.
                    case "Disappear":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", trigger.actionName);

                        if (null != CurrentBlindage) {
                            CurrentBlindage.OnLeave(this);
                            CurrentBlindage = null;
                        }
                        if (onItemEvent != null) {
                            onItemEvent.Invoke(this, CombatantStateType.Disappear);
                        }
                        recycleItem.Release();
                        break;
                    case "Disappear_failed":
                        trigger.triggered = true;
                        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", trigger.actionName);

                        if (null != CurrentBlindage) {
                            CurrentBlindage.OnLeave(this);
                            CurrentBlindage = null;
                        }
                        if (onItemEvent != null) {
                            onItemEvent.Invoke(this, CombatantStateType.DisappearFailed);
                        }
                        recycleItem.Release();
                        break;
                    // Patrol and Idle triggers map to the Patrol and Idle1 states, whose
                    // coroutines loop with no exit of their own.
                    case "Patrol":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.Patrol);
                        break;
                    case "Idle":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.Idle1);
                        break;
                    case "Boss":
                        trigger.triggered = true;
                        Singleton<TaskManager>.Instance.Submit(new UIBossComingTask());
                        break;
                    case "GrenadeSkill":
                        // Skill triggers reset the commander's ticker and locker and this
                        // soldier's own ticker for that skill. They tag the tree input with the
                        // message type and then request UseSkill with the matching skill.
                        // FindSkill may return a skill of that type only if one was created in
                        // Start.
                        commander.messageTickers.ResetTicker(MessageType.UseGrenade);
                        commander.messagelockers.ResetTicker(MessageType.UseGrenade);
                        messageTickers.ResetTicker(MessageType.UseGrenade);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseGrenade };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<GrenadeSkill>());
                        break;
                    case "HealSkill":
                        commander.messageTickers.ResetTicker(MessageType.UseHeal);
                        commander.messagelockers.ResetTicker(MessageType.UseHeal);
                        messageTickers.ResetTicker(MessageType.UseHeal);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseHeal };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<HealSkill>());
                        break;
                    case "RpgSkill":
                        commander.messageTickers.ResetTicker(MessageType.UseRpg);
                        commander.messagelockers.ResetTicker(MessageType.UseRpg);
                        messageTickers.ResetTicker(MessageType.UseRpg);
                        trigger.triggered = true;
                        behaviorTree.input.tags = new object[] { MessageType.UseRpg };
                        ChangeState(CombatantStateType.UseSkill, FindSkill<RpgSkill>());
                        break;
                    case "Gen":
                        trigger.triggered = true;
                        // Publishes this soldier's character_id under the "carrier_gen" key.
                        Singleton<GameContext>.Instance.SetKv<string>("carrier_gen", aiInfo.character_id);
                        break;
                    case "TNT":
                        trigger.triggered = true;
                        ChangeState(CombatantStateType.TNT);
                        break;
                    default:
                        // Any other action name is treated as the name of a mission point. The
                        // trigger fires only when that point's cover is free or already held by
                        // this soldier. Otherwise it stays untriggered.
                        MissionPoint mp = SingletonScript<MissionTerrain>.Instance.FindMissionPoint(trigger.actionName);
                        AbsBlindage blindage = mp.GetComponent<AbsBlindage>();
                        if (blindage != null) {
                            if (blindage.IsAvailable || blindage.CurrentShirker == this) {
                                trigger.triggered = true;
                                ChangeState(CombatantStateType.Goto, blindage);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Switching animation sets also moves the current weapon into the new set's hand.
    /// </summary>
    public override void SetAnimInfo(AbsSoldierController.AnimInfo animInfo) {
        base.SetAnimInfo(animInfo);
        ChangeWeapon(weapon);
    }

    public override void ChangeWeapon(IWeapon theWeapon) {
        // A null weapon is ignored, so the current weapon stays equipped. Otherwise the old weapon
        // is hidden and the new one is snapped to the hand with a zero local pose.
        if (theWeapon == null) return;
        if(weapon != null) {
            weapon.gameObject.SetActiveRecursively(false);
        }

        weapon = theWeapon as AbsWeapon;
        weapon.gameObject.transform.parent = currentAnimInfo.handTrans;
        weapon.gameObject.transform.localPosition = Vector3.zero;
        weapon.gameObject.transform.localEulerAngles = Vector3.zero;
        weapon.gameObject.SetActiveRecursively(true);
        // The recoil clip's speed is its length divided by the gun's shot interval, so one recoil
        // fills one interval. For example, a 0.5 second clip with a 0.25 second interval plays at
        // speed 2. The cast assumes every equipped weapon is an AbsGun.
        combatantAnimation.animation[currentAnimInfo.recoilAnim].speed = combatantAnimation.animation[currentAnimInfo.recoilAnim].length / ((AbsGun)weapon).Interval;

        // The dummy look-at rotates from the hand that now holds the weapon.
        dummyLookAt.childTrans = currentAnimInfo.handTrans;
    }

    public override IEnumerator AimC() {
        // A random wait of up to one second keeps soldiers from raising their guns in step.
        yield return new WaitForSeconds(UnityEngine.Random.value);
        RandomAimPosition();
        string anim = currentAnimInfo.shootAnim;
        combatantAnimation.CrossFade(anim);
        yield return new WaitForSeconds(0.2F);
        dummyLookAt.enabled = true;
        lookAt.enabled = true;
        // Each frame both look-at targets move 30% of the way to the aim point. With a still aim
        // point 1 unit away, the gap is 0.7 to the power n, which drops below 0.03 after 10
        // frames.
        while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > 0.03f) {
            dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), 0.3f);
            lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), 0.3f);
            yield return null;
        }

        // The 0.2 seconds already waited are subtracted so that the total covers the shoot clip,
        // followed by a random 1 to 3 second hold.
        yield return new WaitForSeconds(combatantAnimation.GetAnim(anim).length - 0.2F);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
    }

    public override IEnumerator AttackC() {
        dummyLookAt.enabled = true;
        lookAt.enabled = true;
        while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > 0.03f) {
            dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), 0.3f);
            lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), 0.3f);
            yield return null;
        }

        if (weapon != null) {
            int count = 0;
            // Fires at least once, then keeps firing while the magazine allows. Dividing cart by
            // 1/rage equals cart times rage. With cart 30 and rage 0.2 the first 6 shots are
            // certain, and each later shot happens with about 30% chance, because the value must
            // exceed 0.7. Once rage is above 0.9 the threshold is negative, and firing goes on
            // until CartEnough fails.
            do {
                IEnumerator coroutine = weapon.Use(this);
                while (coroutine.MoveNext()) { 
                    yield return coroutine.Current;               
                }
                count ++;
            } while (weapon.CartEnough() && (count < weapon.weaponInfo.cart / (1f / characterInfo.rage) || UnityEngine.Random.value > 0.9f - characterInfo.rage));
        }
        // After a short random pause, aiming is dropped and any sniper laser is hidden.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
        dummyLookAt.enabled = false;
        lookAt.enabled = false;

        if (weapon is SniperGun) {
            SniperGun sniperGun = (weapon as SniperGun);
            if (sniperGun.laserLine != null)
                sniperGun.laserLine.enabled = false;
        }

        yield return null;
    }

    /// <summary>
    /// Undoes what AttackC or AimC may have left on when the tree moves away: the look-at
    /// components and the sniper laser.
    /// </summary>
    public virtual IEnumerator AttackCTran() {
        dummyLookAt.enabled = false;
        lookAt.enabled = false;

        if (weapon is SniperGun) {
            SniperGun sniperGun = (weapon as SniperGun);
            if (sniperGun.laserLine != null)
                sniperGun.laserLine.enabled = false;
        }
        yield return null;
    }

    /// <summary>
    /// Needs blindage to be set when patrol begins, because the partner cover is the mission point
    /// nearest to it. The loop walks back and forth between the two covers with 3 to 10 second
    /// pauses and has no exit of its own. If the chosen cover is not available, WalkTo returns at
    /// once and the walk is tried again after the next pause.
    /// </summary>
    public virtual IEnumerator PatrolC() {
        MissionPoint mp = SingletonScript<MissionTerrain>.Instance.FindNearest(blindage.gameObject);
        AbsBlindage start = blindage, end = mp.GetComponent<AbsBlindage>();

        do {
            AbsBlindage ta = blindage == start ? end : start;
            IEnumerator coroutine = WalkTo(ta);
            if(coroutine != null) {
                while (coroutine.MoveNext()) { 
                    yield return coroutine.Current;
                } 
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        }while(true);
    }

    /// <summary>
    /// Plays the base idle coroutine over and over with 3 to 10 second pauses and never ends by
    /// itself.
    /// </summary>
    public virtual IEnumerator Idle1C() {
        do {
            IEnumerator coroutine = IdleC();
            if (coroutine != null) {
                while (coroutine.MoveNext()) {
                    yield return coroutine.Current;
                }
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 10f));
        } while (true);
    }

    /// <summary>
    /// Shows a 15 second load bar on the tag, waits those 15 seconds, hides the bar, then plays the
    /// explosion sound and sends Explode to the input controller. It also spawns a 4 second smoke
    /// effect and publishes the "TNT" event with this soldier as its source.
    /// </summary>
    public virtual IEnumerator TNTC() {
        combatantAnimation.CrossFade("TNT_idle_left", 0.1f);
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, true, 15f));
        yield return new WaitForSeconds(15f);
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, false, 15f));

        Singleton<TaskManager>.Instance.Submit(new SoundEffectTask("fx_explode2", gameObject.transform.position, false));
        SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);

        SingletonScript<EffectsManager>.Instance.Effect(selfTransform.position, selfTransform.rotation, EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall, 4f);
        Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "TNT", "TNT", this);
    }

    /// <summary>
    /// Each shot raycasts from the muzzle, and a hit turns into an attack only with probability
    /// rage. For example, rage 0.3 lands about 30% of hits, and rage 1 or above lands every one.
    /// </summary>
    public override void Damage(IWeapon w) {
        AbsShooterHit target = null;
        if (GetAimHit(out target)) {
            if (UnityEngine.Random.value <= characterInfo.rage)
                SingletonScript<GameManager>.Instance.Attack(target.gameObject, gameObject, target);
        }
    }

    public override IEnumerator DieC(params object[] messageParams) {
        // UseSkillCTran runs as a separate coroutine so that a half-finished skill restores the
        // weapon and drops its projector while the death goes on.
        StartCoroutine(UseSkillCTran());
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        Drop();
        if (blindage != null) {
            blindage.OnLeave(this);
        }
        running = false;
        navMeshAgent.enabled = false;

        for (int i = 0; i < skills.Count; i++)
            skills[i].Stop();

        // The soldier turns toward the player's input controller. The target is flattened to y = 0
        // first.
        Vector3 pos = SingletonScript<GameManager>.Instance.inputController.transform.position;
        pos.y = 0f;
        transform.LookAt(pos);

        // Every kind of killing message ends in the same GetDieAnim crossfade.
        ShooterMessageHelper.OnType(messageParams)
            .Case<AbsCombatantController, AbsShooterHit>((item, hit) => { combatantAnimation.CrossFade(GetDieAnim()); })
            .Case<GrenadeItem>((grenade) => { combatantAnimation.CrossFade(GetDieAnim()); })
            .Case<RpgItem>((rpg) => { combatantAnimation.CrossFade(GetDieAnim()); })
            .Default(() => { combatantAnimation.CrossFade(GetDieAnim()); });
        if(SysInfoManager.IsSysLevelHigh)
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_dead" + UnityEngine.Random.Range(2, 7));
        // Killing a "Target" or "Hostage" soldier publishes the matching mission event with this
        // soldier as its source.
        if (aiInfo != null && "Target".Equals(aiInfo.tag))
            Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "Target", "Target", this);
        if (aiInfo != null && "Hostage".Equals(aiInfo.tag))
            Singleton<GameContext>.Instance.SetKv<string>("tmp_event_trigger", "Hostage", "Hostage", this);
        Singleton<TaskManager>.Instance.Submit(new UIEnemyLoadTask((EnemyTag)infoTag, false, 15f));
        // The body stays for 5 seconds. Clearing aiInfo then makes Check return early for the rest
        // of this instance's life.
        yield return new WaitForSeconds(5f);
        aiInfo = null;

        for (int i = 0; i < weapons.Count; i++) {
            Destroy(weapons[i].gameObject);
        }
        weapon = null;
        weapons.Clear();
        if (blindage != null) {
            blindage.OnLeave(this);
            blindage.CurrentShirker = null;
            blindage = null;
        }
        // Children are destroyed from the last index down to the first, so no index is skipped
        // while the loop runs. Everything held in either hand is removed before the object goes
        // back to the pool.
        for (int i = leftInfo.handTrans.childCount - 1; i >= 0;i--) {
            Destroy(leftInfo.handTrans.GetChild(i).gameObject);
        }
        for (int i = rightInfo.handTrans.childCount - 1; i >= 0; i--) {
            Destroy(rightInfo.handTrans.GetChild(i).gameObject);
        }
        recycleItem.Release();
    }

    public override void Restart() {
        base.Restart();
        // A reused soldier starts with the rocket launcher hidden.
        if(rpg != null) {
            rpg.gameObject.SetActiveRecursively(false);
        }
    }

    private bool GetAimHit(out AbsShooterHit hit) {
        // -1 marks a mask that has not been built yet. It is built on first use and then shared by
        // every instance, because the field is static. It covers all layers except enemies, the
        // look-at dummies, IK and bullets.
        if (layerMask == -1)
            layerMask = LayerHelper.ExceptLayer(
                LayerMask.NameToLayer("Enermy"),
                LayerMask.NameToLayer("DummyLookAt"),
                LayerMask.NameToLayer("IK"),
                LayerMask.NameToLayer("Bullet"));
        // The ray starts at the muzzle and points along it, with a range of 999.
        Ray aimRay = new Ray(weapon.firePosition.transform.position, weapon.firePosition.transform.forward);
        return ShooterHitHelper.Raycast(aimRay, out hit, 999, layerMask);
    }

    public override bool IsSkillAvailable(int index) {
        // While any AI trigger has not fired, every skill is reported unavailable. Only after that
        // does the base class decide.
        if(Info != null && !Info.IsAllTriggered())
            return false;
        return base.IsSkillAvailable(index);
    }

    public override IEnumerator UseSkillC(AbsSkill skill) {
        // On systems below the high level the coroutine does nothing and finishes at once, so
        // skills are skipped. A skill of a type not listed below gives a null coroutine and waits
        // a single frame.
        if (SysInfoManager.IsSysLevelHigh)
        {
            dummyLookAt.enabled = false;
            lookAt.enabled = false;
            IEnumerator coroutine = ShooterMessageHelper.OnTypeC(skill)
                .Case<GrenadeSkill>((theSkill) => UseGrenade(theSkill))
                .Case<HealSkill>((theSkill) => UseHeal(theSkill))
                .Case<RpgSkill>((theSkill) => UseRpg(theSkill)).coroutine;
            if (coroutine != null) {
                while (coroutine.MoveNext()) {
                    yield return coroutine.Current;
                }
            }
            else {
                yield return null;
            }
        }
    }

    public virtual IEnumerator UseSkillCTran() {
        // Brings back the weapon UseRpg swapped out and stops the projector's per-frame updates.
        // It then hides whatever visuals the running skill shows. runningSkill itself is left as
        // it is.
        if (tmpWeapon != null) {
            ChangeWeapon(tmpWeapon);
            tmpWeapon = null;
        }
        if(runningSkillDisposable != null) {
            runningSkillDisposable.Dispose();
            runningSkillDisposable = null;
        }
        ShooterMessageHelper.OnType(runningSkill)
            .Case<GrenadeSkill>((theSkill) => {
                theSkill.EnableProjector(false);
                theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            })
            .Case<RpgSkill>((theSkill) => {
                theSkill.EnableProjector(false);
            });

        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        // Yields the tree's SKIP marker instead of a plain frame wait.
        yield return AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;
    }

    private IEnumerator UseGrenade(GrenadeSkill theSkill) {
        // Without an aim target the grenade is not thrown. In that case runningSkill is cleared
        // and a single frame passes.
        if (aimTrans != null) {
            SingletonScript<GameManager>.Instance.Handle(this, Target, MessageType.Warning, theSkill);
            combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
            runningSkill = theSkill;
            // The target point is captured once. The projector and the grenade go to where the
            // target was at this moment even if it moves later.
            Vector3 targetPos = GetAimPosition();
            RandomAimPosition();
            theSkill.EnableProjector(true);
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, true);
            theSkill.InitProjector(targetPos);
            theSkill.UpdateProjector(targetPos);
            IDisposable d = Observable.EveryUpdate()
                .Subscribe(_ => theSkill.UpdateProjector(targetPos));
            runningSkillDisposable = d;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_grenade", false);
            // The wind-up shortens with rage. For example, rage 0.5 waits 2.5 seconds.
            yield return new WaitForSeconds(3F - characterInfo.rage * 1);
            theSkill.srcPosition = currentAnimInfo.throwHandTrans.position;
            theSkill.dstPosition = targetPos;
            combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
            
            // The grenade leaves the hand 0.3 seconds into the throw clip. The projector stays up
            // for 3 more seconds and is then cleaned up.
            yield return new WaitForSeconds(0.3F);
            theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            theSkill.Start();
            yield return new WaitForSeconds(3F);
            d.Dispose();
            runningSkillDisposable = null;
            theSkill.EnableProjector(false);
            runningSkill = null;
        } else {
            runningSkill = null;
            yield return null;
        }
    }

    /// <summary>
    /// The heal is aimed at this soldier and completes within a single frame.
    /// </summary>
    private IEnumerator UseHeal(HealSkill theSkill) {
        runningSkill = theSkill;
        theSkill.target = this;
        theSkill.Start();
        runningSkill = null;
        yield return null;
    }

    private IEnumerator UseRpg(RpgSkill theSkill) {
        if (aimTrans != null) {
            SingletonScript<GameManager>.Instance.Handle(this, Target, MessageType.Warning, theSkill);
            runningSkill = theSkill;
            Vector3 targetPos = GetAimPosition();
            // The current weapon is saved only when it is not already a rocket launcher, so the
            // later restore never goes back to the launcher itself.
            if (!(weapon is Rpg))
                tmpWeapon = weapon;
            RandomAimPosition();
            ChangeWeapon(rpg);
            combatantAnimation.CrossFade(currentAnimInfo.rpgAnim);

            dummyLookAt.enabled = true;
            lookAt.enabled = true;
            while (Vector3.Distance(dummyLookAt.target, GetAimPosition()) > 0.03f) {
                dummyLookAt.target = Vector3.Lerp(dummyLookAt.target, GetAimPosition(), 0.3f);
                lookAt.target = Vector3.Lerp(lookAt.target, GetAimPosition(), 0.3f);
                yield return null;
            }

            // After aiming, there is a 0.3 second pause, then a projector wind-up that shortens
            // with rage just as in UseGrenade.
            yield return new WaitForSeconds(0.3F);
            theSkill.EnableProjector(true);
            theSkill.InitProjector(targetPos);
            theSkill.UpdateProjector(targetPos);
            IDisposable d = Observable.EveryUpdate()
                .Subscribe(_ => theSkill.UpdateProjector(targetPos));
            runningSkillDisposable = d;
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_rpg", false);
            yield return new WaitForSeconds(3F - characterInfo.rage * 1);

            theSkill.target = targetPos;
            theSkill.firePosition = rpg.firePosition;
            theSkill.missile = (rpg as Rpg).missile;
            theSkill.Start();
            yield return new WaitForSeconds(3F);
            theSkill.EnableProjector(false);
            d.Dispose();
            runningSkillDisposable = null;
            // A null tmpWeapon leaves the launcher equipped, because ChangeWeapon ignores null.
            // tmpWeapon is not cleared here. UseSkillCTran later re-attaches it and clears it.
            ChangeWeapon(tmpWeapon);
            runningSkill = null;
            dummyLookAt.enabled = false;
            lookAt.enabled = false;
        }else {
            runningSkill = null;
            yield return null;
        }
    }

    public virtual IEnumerator WalkTo(IBlindage targetBlindage) {
        // Does nothing but wait a frame when there is no target or it is not available. Otherwise
        // the soldier leaves its old cover and unsubscribes from it, and subscribes to the new
        // cover's events. blindage points at the new cover before the soldier gets there.
        if (targetBlindage != null && targetBlindage.IsAvailable) {
            if (blindage != null) {
                blindage.onItemEvent -= OnBlindageEvent;
                blindage.OnLeave(this);
            }
            targetBlindage.OnPreArrive(this);
            ((AbsBlindage)targetBlindage).onItemEvent += OnBlindageEvent;
            AbsBlindage ta = targetBlindage as AbsBlindage;
            blindage = ta;
            // Walking speed is 1, while GotoC runs at 4.
            navMeshAgent.speed = 1f;
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination(ta.shirkerPosition.position);
            // The waits give the nav agent time to compute a path. While no path is known,
            // remainingDistance is infinite, which keeps the loop going.
            yield return null;
            yield return new WaitForSeconds(0.2f);
            // The agent keeps moving while more than 0.1 units remain or the cover or transform is
            // gone. The cover's OnGoto is called every frame on the way.
            while (ta != null && selfTransform != null && (navMeshAgent.remainingDistance > 0.1f && (navMeshAgent.remainingDistance == Mathf.Infinity || navMeshAgent.pathStatus != NavMeshPathStatus.PathComplete || navMeshAgent.remainingDistance > 0.1f))) {
                targetBlindage.OnGoto(this);
                combatantAnimation.CrossFade("walk");
                yield return null;
            }

            if (targetBlindage != null) {
                targetBlindage.OnArrive(this);
            }

            Quaternion targetRotation = TargetRotation(ta);
            // The soldier turns toward the cover's facing until it is within 5 degrees. The step
            // per frame is frame time divided by the shared leg-rotate time.
            while (selfTransform != null && ta != null && Quaternion.Angle(selfTransform.rotation, targetRotation) > 5f) {
                selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, targetRotation, Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime);
                yield return null;
            }

            SetAnimInfo(rightInfo);
            // Truncating a float below 8.99 gives an index from 0 to 8 over the nine idle clips.
            combatantAnimation.CrossFade(sIdles[(int)UnityEngine.Random.Range(0, sIdles.Length - 0.01f)], 0.5f);
        }
        yield return null;
    }

    public virtual void OnWalkTo(IBlindage targetBlindage) {

    }

    public override void OnGoto(IBlindage blindage) {
        // TNT carriers use their own run clip, and every other soldier uses the standard left-side
        // run.
        if (Info.tag.Equals("TNT")) combatantAnimation.CrossFade("TNT_run_left", 0.1f);
        else combatantAnimation.CrossFade("stand_run_left", 0.1f);
    }

    public override IEnumerator GotoC(IBlindage targetBlindage) {
        dummyLookAt.enabled = false;
        lookAt.enabled = false;
        // A Goto move is a run at speed 4 with aiming off. The look-at rotate offset is set for
        // the current hand only once the base move finishes.
        navMeshAgent.speed = 4f;
        IEnumerator c = base.GotoC(targetBlindage);
        while(c.MoveNext()) {
            yield return c.Current;
        }
        lookAt.rotateOffset = currentAnimInfo.rotateOffset;
    }

    /// <summary>
    /// Shared by every soldier and built once in GetAimHit.
    /// </summary>
    private static int layerMask = -1;

    /// <summary>
    /// The nine idle clips that WalkTo chooses from when a soldier settles into cover.
    /// </summary>
    static string[] sIdles = new string[] {"idle_01", "idle_02", "idle_03", "idle_04", "idle_05", "idle_06", "idle_07", "idle_08", "idle_09"};
}
