/*
 * Drives the player's soldier: Awake builds the two weapons and the skill slots, Update resolves
 * what the screen-centre aim ray hits, and the coroutine states (attack, reload, weapon change,
 * show, hide, skills, die) switch the camera mode, submit UI tasks and update GameContext
 * counters. Many methods share one static aim cache, GetAimHit, which raycasts at most once per
 * 0.05 s of real time unless ForceHit has pinned a result. Weapon changes flip weaponIndex between
 * 0 and 1 and move the weapon leaving the hand to the back node. Skill coroutines record
 * runningSkill and runningSkillDisposable so that UseSkillCTran can undo a skill that is cut
 * short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Cs;
using Jalrinor.Effect;
using Jalrinor.Excel;
using Jalrinor.GUI;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;
using Jalrinor.Tasks;

#region IInputController
/// <summary>
/// Input-driven controller contract: drag permission plus zoom, shake and sight reset. In
/// InputSoldierController, Zoom and ResetSight have empty bodies and Shake forwards to
/// CameraAction.
/// </summary>
public interface IInputController : IController
{
    /// <summary>
    /// 控制器是否可以移动
    /// </summary>
    bool CanDrag { get; set; }

    /// <summary>
    /// 变焦
    /// </summary>
    /// <param name="value"></param>
    void Zoom(float value);

    /// <summary>
    /// 晃动
    /// </summary>
    /// <param name="value"></param>
    void Shake(float value);

    /// <summary>
    /// 重置视野
    /// </summary>
    void ResetSight();
}

#endregion

/// <summary>
/// 主角控制器
/// </summary>
public class InputSoldierController : AbsSoldierController, IInputController
{
    /// <summary>
    /// 玩家tag
    /// </summary>
    public PlayerTag playerTag;

    /// <summary>
    /// 玩家拥有的武器
    /// </summary>
    public List<AbsWeapon> weapons;

    /// <summary>
    /// 战争嚎叫
    /// </summary>
    public AbsSkill extraSkill;

    /// <summary>
    /// 瞄准碰撞
    /// </summary>
    private AbsShooterHit aimHit;

    /// <summary>
    /// 瞄准item
    /// </summary>
    private AbsItem oldAimItem;

    /// <summary>
    /// 手机dpi
    /// </summary>
    private float dpi;

    /// <summary>
    /// 后背武器节点
    /// </summary>
    public Transform weaponBack;

    /// <summary>
    /// 是否可以拖动
    /// </summary>
    public bool canDrag = true;

    /// <summary>
    /// 当前武器下表
    /// </summary>
    public int weaponIndex = 0;

    /// <summary>
    /// 正在运行中的技能
    /// </summary>
    public AbsSkill runningSkill;

    /// <summary>
    /// 正在运行中技能dispose
    /// </summary>
    public IDisposable runningSkillDisposable;

    #region AbsItem
    /// <summary>
    /// 子弹碰撞mark
    /// </summary>
    private static int layerMask = -1;

    /// <summary>
    /// 碰撞hit
    /// </summary>
    private static AbsShooterHit sHit = null;

    /// <summary>
    /// 碰撞结果
    /// </summary>
    private static bool sResult = false;

    /// <summary>
    /// 碰撞时间
    /// </summary>
    private static float sLastHitTime = 0;

    /// <summary>
    /// 强制碰撞
    /// </summary>
    private static bool sForceHit = false;

    /// <summary>
    /// 摄像机对象
    /// </summary>
    private static Camera aimCamera = null;

    /// <summary>
    /// 瞄准位置
    /// </summary>
    private static Vector2 aimPosition = Vector2.zero;

    /// <summary>
    /// Raised from Update on every frame: with the aimed item and its yellow flag when the cached
    /// ray hits something, and with (null, false) when it does not.
    /// </summary>
    public event Action<AbsItem, bool> onAimedTarget;

    public override void Awake()
    {
        base.Awake();
        //初始化枪
        bodies.Clear();
        // bodies is cleared and refilled with the spine, neck and head bones, in that order, by
        // walking fixed paths under the Bip001 rig.
        bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
        bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));
        bodies.Add(selfTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head"));

        onItemEvent += OnCombatantEvent;

        // A mission support weapon replaces a slot only when the mission is not yet tried and the
        // support id is set. It goes to slot 1 if it matches Weapon1's type with higher power
        // (type equal, 120 > 100 replaces weapon1), otherwise to slot 2 under the same test,
        // otherwise nowhere.
        var weapon1Id = GameContext.Instance.player_weapon1;
        var weapon2Id = GameContext.Instance.player_weapon2;
        var playingParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");

        if (!playingParam.missionInfo.isTried && !string.IsNullOrEmpty(playingParam.missionInfo.support))
        {
            var supportWeapon = ShooterData.Instance.GetWeaponInfo(playingParam.missionInfo.support);
            if (supportWeapon.type == ShooterData.Instance.Weapon1().type && supportWeapon.power > ShooterData.Instance.Weapon1().power)
            {
                weapon1Id = playingParam.missionInfo.support;
            }
            else if (supportWeapon.type == ShooterData.Instance.Weapon2().type && supportWeapon.power > ShooterData.Instance.Weapon2().power)
            {
                weapon2Id = playingParam.missionInfo.support;
            }
        }

        // Weapon 2 is created only inside weapon 1's callback, and all remaining setup (skills, HP
        // tag, commander registration, POWER) runs inside weapon 2's callback, so none of it
        // happens until both weapons exist.
        AbsWeapon.CreateWeapon(weapon1Id, (weapon1) =>
        {
            AddWeapon(weapon1);
            //创建武器2
            AbsWeapon.CreateWeapon(weapon2Id, (weapon2) =>
            {
                AddWeapon(weapon2);
                //初始化武器
                ChangeWeapon(weapon2);
                // Equipping weapon2 first and weapon1 last leaves weapon1 in the hand, matching
                // weaponIndex 0, while the second call moves weapon2 onto weaponBack.
                ChangeWeapon(weapon1);

                //初始化技能
                SetSkill(GameContext.Instance.player_skill1, "war_01_item_01", "war_01_item_ring_01", MessageType.UseSkill1);
                SetSkill(GameContext.Instance.player_skill2, "war_01_item_02", "war_01_item_ring_02", MessageType.UseSkill2);
                SetSkill(GameContext.Instance.player_skill3, "war_01_item_03", "war_01_item_ring_03", MessageType.UseSkill3);
                
                //初始化添加战争咆哮
                try
                {
                    // An exception from creating or starting the extra skill is logged and
                    // swallowed, so the HP tag, commander registration and POWER value below are
                    // still set up.
                    if (!string.IsNullOrEmpty(GameContext.Instance.player_skill_extra))
                    {
                        extraSkill = AbsSkill.CreateSkill(GameContext.Instance.player_skill_extra);
                        if (extraSkill != null)
                        {
                            extraSkill.user = this;
                            extraSkill.Start();
                        }
                    }
                }
                catch (Exception e)
                {
                    Dev.Log.E(e);
                }

                //玩家血量tag
                characterInfo.hp = GameContext.Instance.player_hp;
                // hp comes from GameContext while currentHp is read through Get<int>("HP");
                // PlayerTag is then built on this characterInfo and enabled.
                characterInfo.currentHp = Get<int>("HP");
                playerTag = new PlayerTag(this, characterInfo);
                playerTag.Enabled = true;

                //添加到commander
                GameCommander.Instance.FindCampCommander(camp).AddCombatant(this);

                // The first icon is the weapon in hand (weapons[0]) and the second the other slot,
                // the same argument order that ChangeC uses after a swap.
                TaskManager.Instance.Submit(new UIPlayerUpdateGun(weapons[0].weaponInfo.icon_id, weapons[1].weaponInfo.icon_id));
                UpdateCart();

                // POWER is registered as a getter, so it is computed at each read from the two
                // captured weapons: 80 and 45 give 125, whichever one is in hand.
                valueDict.Register<int>("POWER", () => weapon1.weaponInfo.power + weapon2.weaponInfo.power);
            });
        });

        //屏幕dpi
        dpi = Screen.dpi;
    }

    /// <summary>
    /// 初始化技能
    /// </summary>
    /// <param name="skillId">技能id</param>
    /// <param name="iconName">图片名称</param>
    /// <param name="progressName">进度条名称</param>
    /// <param name="skillMessage">技能消息类型</param>
    private void SetSkill(string skillId, string iconName, string progressName, MessageType skillMessage)
    {
        // A skill id with no SkillInfo leaves the slot with no skill, no cooldown ticker and no
        // progress binding.
        var skillInfo = ShooterData.Instance.GetDataItem<SkillInfo>(skillId);
        if (skillInfo != null)
        {
            var skill = AbsSkill.CreateSkill(skillInfo);
            AbsSkill.SetSkillIcon(skillInfo, iconName);
            AddSkill(skill);


            // The ticker for this slot's message type gets the skill's cold value; TriggerSkill
            // restarts it after each use.
            messageTickers.AddTicker(skillMessage, skillInfo.cold);
            var data = ShooterData.Instance.GetItemInfo(skillInfo.ID);
            FuncData<float> funcData = new FuncData<float>();
            var icon = GameObjectPool.Instance.FindComponent<UISprite>(iconName);
            var progress = GameObjectPool.Instance.FindComponent<UISprite>(progressName);
            // FuncProgress polls this function for its fill value, and each call also sets the
            // icon and ring alpha.
            funcData.func = () =>
            {
                var percent = messageTickers.CountDownPercent(skillMessage);
                // Both are shown at full alpha only when the cooldown is complete and items
                // remain. A finished cooldown with count 0 still shows 0.5.
                if (percent>=1 && data.count>0)
                {
                    icon.alpha = 1;
                    progress.alpha = 1;
                }else
                {
                    icon.alpha = 0.5f;
                    progress.alpha = 0.5f;
                }
                return percent;
            };
            // The FuncProgress on the ring object receives the data, so the ring sprite's fill
            // follows the cooldown percent.
            GameObjectPool.Instance.FindComponent<FuncProgress>(progressName).theData = funcData;
        }
    }

	public override void Start()
	{
        base.Start();
        // Registers with the PlayerCampCommader on the "_GameCommander" object, places the soldier
        // at the player start point, then enters Goto toward the default blindage.
        GameObjectPool.Instance.FindComponent<PlayerCampCommader>("_GameCommander").AddCombatant(this);
		transform.position = PlayerBlindageGroup.Instance.playerStart.position;
		blindage = PlayerBlindageGroup.Instance.defaultBlindage;
		ChangeState(CombatantStateType.Goto, blindage);
	}

    public override void Update()
    {
        base.Update();

        //获取射击方向
        if (GetAimHit(out aimHit))
        {
            // Sets the crosshair state each frame from the cached aim hit. It also notifies the
            // previously aimed item with UnAimed when the aim moves to a different item.
            bool isYellow = false;
            AbsItem aimItem = aimHit.gameObject.GetComponent<AbsItem>();
            // A direct hit on an item: the Aimed message result gives the yellow flag. The first
            // time, oldAimItem is still null when UnAimed is sent.
            if (aimItem != null && aimHit.extraHit == null)
            {
                isYellow = GameManager.Instance.Handle<bool>(this, aimItem, MessageType.Aimed);
                TaskManager.Instance.Submit(new PlayerAimedTask(isYellow));
                if (oldAimItem != aimItem)
                {
                    GameManager.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed);
                }
                oldAimItem = aimItem;
            }
            else if(aimItem != null && aimHit.extraHit!=null)
            {
                // With an extra hit, AimedExtra is sent to the extra item, but oldAimItem still
                // tracks the main item, so UnAimed only fires when the main item changes.
                var extraItem = aimHit.extraHit.gameObject.GetComponent<AbsItem>();
                isYellow = GameManager.Instance.Handle<bool>(this, extraItem, MessageType.AimedExtra);
                TaskManager.Instance.Submit(new PlayerAimedTask(isYellow));
                if (oldAimItem != aimItem)
                {
                    GameManager.Instance.Handle<bool>(this, oldAimItem, MessageType.UnAimed);
                }
                oldAimItem = aimItem;
            }
            else
            {
                // A hit with no AbsItem clears the crosshair but keeps oldAimItem, so the earlier
                // item is not sent UnAimed until another item is aimed.
                TaskManager.Instance.Submit(new PlayerAimedTask(false));
            }

            if (onAimedTarget!=null)
            {
                onAimedTarget(aimItem,isYellow);
            }
        }
        else
        {
            // Nothing under the aim ray: the crosshair is cleared and listeners get a null item.
            TaskManager.Instance.Submit(new PlayerAimedTask(false));
            if (onAimedTarget != null)
            {
                onAimedTarget(null, false);
            }
        }
        
        // playerTag stays null until Awake's weapon callbacks finish, so this check skips early
        // frames.
        if(playerTag!=null)
            playerTag.Update();
    }
    #endregion

    private void OnDestroy()
    {
        try
        {
            // Clearing player_skill_extra makes a later Awake find it empty and create no extra
            // skill. Any exception from stopping the skill is ignored.
            GameContext.Instance.player_skill_extra = string.Empty;
            if(extraSkill!=null)
                extraSkill.Stop();
        }
        catch (Exception)
        {
            
        }
    }

    #region IController
    /// <summary>
    /// Backed by the public canDrag field; OnDrag ignores input while it is false.
    /// </summary>
    public virtual bool CanDrag
    {
        get { return canDrag; }
        set { canDrag = value; }
    }

    #endregion

    /// <summary>
    /// 滑动改变摄像机
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delta"></param>
    public void OnDrag(GameObject go, Vector2 delta)
	{
		// Drag is ignored while time is paused (timeScale 0) or dragging is disabled.
		if (Time.timeScale > 0 && CanDrag)
		{
		    // Each axis rotates only for a movement of at least one pixel either way. The divisor
		    // is dpi × 1.5, or 200 when Screen.dpi reports 0. With dpi 320 a 48-pixel horizontal
		    // drag gives a 0.1 yaw step, and vertical drags are negated for pitch.
		    if (delta.x >= 1)
		    {
                Rotate(new Vector3(0, delta.x / (dpi > 0 ? dpi * 1.5f : 200), 0), 1);
		    }
            if (delta.y >= 1)
            {
                Rotate(new Vector3(delta.y * -1 / (dpi > 0 ? dpi * 1.5f : 200), 0, 0), 1);
            }
            if (delta.x <= -1)
            {
                Rotate(new Vector3(0, delta.x / (dpi > 0 ? dpi * 1.5f : 200), 0), 1);
            }
            if (delta.y <= -1)
            {
                Rotate(new Vector3(delta.y * -1 / (dpi > 0 ? dpi * 1.5f : 200), 0, 0), 1);
            }

		}
	}

	public override void SetAnimInfo(AnimInfo animInfo)
	{
		base.SetAnimInfo(animInfo);
		// The weapon in hand is re-parented to the new animation's hand bone with zeroed local
		// offset, then the camera gets the same AnimInfo.
		if (weapon != null)
		{
			weapon.transform.parent = animInfo.handTrans;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localEulerAngles = Vector3.zero;
		}

		CameraAction.Instance.SetAnimInfo(animInfo);
	}

	private void SetCurrentAction(ICameraAction cameraAction, params object[] messages)
	{

	}

	private void Rotate(Vector3 offset, float t)
	{
		CameraAction.Instance.Rotate(offset, t);
	}

	private void Move(Vector3 offset, float t)
	{
		// t is the lerp factor, so t = 1 moves the full camera-rotated offset at once; the
		// left-run animation is cross-faded each call.
		transform.position = Vector3.Lerp(transform.position, transform.position + Camera.mainCamera.transform.localRotation * offset, t);
        animation.CrossFade("stand_run_left");
	}

	public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
	{
        // A hit on the player spawns a blood effect at the hit point, submits the attacked UI task
        // and starts a fixed small screen shake of 0.03.
        switchMessage.Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item, hit) =>
        {
            SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.gameObject.transform.rotation, EffectsManager.EffectType.FX_Bloodshot_01, 0.3f);
            TaskManager.Instance.Submit(new UIPlayerAttackedTask(item));
            SingletonScript<ShooterGameTricker>.Instance.shakeScale = 0.03f;
            SingletonScript<ShooterGameTricker>.Instance.startShake = true;
        }).Case<Vector3>(MessageType.Explode, (position) =>
        {
            // Explosion shake fades with distance as 1 − d/20, floored at 0.2: at 5 units it is
            // 0.75, at 18 units 0.1 becomes 0.2.
            SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1 - Vector3.Distance(position, selfTransform.position) / 20, 0.2f);
            SingletonScript<ShooterGameTricker>.Instance.startShake = true;
        }).Case<AbsSkillItem>(MessageType.Explode, (skillItem) =>
        {
            // The same distance rule, measured from the skill item's position.
            SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1 - Vector3.Distance(skillItem.gameObject.transform.position, selfTransform.position) / 20, 0.2f);
            SingletonScript<ShooterGameTricker>.Instance.startShake = true;
        }).Case<AbsCombatantController>(MessageType.Explode, (contronller) =>
        {
            // The same distance rule, measured from the exploding combatant's position.
            SingletonScript<ShooterGameTricker>.Instance.shakeScale = Mathf.Max(1 - Vector3.Distance(contronller.gameObject.transform.position, selfTransform.position) / 20, 0.2f);
            SingletonScript<ShooterGameTricker>.Instance.startShake = true;
        }).Case<GrenadeSkill>(MessageType.Warning, (theSkill)=>
        {
            TaskManager.Instance.Submit(new UIWarningTask("war_01_warning101", 3f));
        }).Case<RpgSkill>(MessageType.Warning, (theSkill) =>
        {
            TaskManager.Instance.Submit(new UIWarningTask("war_01_warning102", 3f));
        }).Case<bool>(MessageType.IsShow, () =>
        {
            // IsShow answers false only while crouching, which other handlers read as the player
            // being hidden.
            if (CurrentEnum == CombatantStateType.Crouch)
                return false;
            return true;
        });

		base.Handle(source, switchMessage);
	}

	public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input)
	{
        IEnumerator coroutine = null;
		// Reload, UseSkill and Attack have cleanup coroutines, stepped here by hand so that each
		// yielded value passes straight through. Every other state yields SKIP.
		switch (stateType)
		{
			case CombatantStateType.Reload:
                coroutine = ReloadCTran();
				break;
			case CombatantStateType.UseSkill:
                coroutine = UseSkillCTran();
				break;
		    case CombatantStateType.Attack:
		        coroutine = AttackCTran();
		        break;
		}

        if (coroutine != null)
        {
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
        else
        {
            yield return SKIP;
        }
	}

	private void OnCombatantEvent(AbsItemController<CombatantStateType> item, CombatantStateType itemStateType)
	{
		
	}

    #region Attack
    #region GunAbsCombatantController

    public override IEnumerator AttackC()
    {
        // Weapon type 1 and the sniper type set their usage flags in GameContext once, as the
        // attack starts.
        switch (weapon.weaponInfo.type)
        {
            case 1:
                //冲锋枪使用
                GameContext.Instance.og_assault_used = true;
                break;
            case (int)ShooterConst.WeaponType.SniperGun:
                //狙击枪使用
                GameContext.Instance.og_sniper_used = true;
                break;
        }

        // Each loop fires one full weapon.Use sequence and then waits a frame. Clearing Attacking
        // (AttackCTran, ChangeC) ends the loop after the current use finishes.
        while (Attacking)
        {
            if (weapon != null)
            {
                var coroutine = weapon.Use(this);
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                // Sniper guns get an extra bullet sound after each completed use.
                if(weapon is SniperGun)
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_bullet");
            }
            yield return null;
        }
    }

    public IEnumerator AttackCTran()
    {
        // Leaving the Attack state only clears the flag; AttackC stops at its next loop check.
        Attacking = false;
        yield return SKIP;
    }

    public override IEnumerator AimC()
    {
        // Runs Show() to completion, yielding each of its steps in turn.
        var coroutine = Show();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    /// <summary>
    /// 开枪后座震动
    /// </summary>
    /// <param name="weapon"></param>
    public override void Recoil(IWeapon weapon)
    {
        // Each shot scales the crosshair, kicks the camera by 0.1 and refreshes the ammo values in
        // GameContext.
        TaskManager.Instance.Submit(new UICrossHairScaleTask());
        CameraAction.Instance.Recoil(0.1f);
        UpdateCart();
    }

    /// <summary>
    /// 开枪伤害处理
    /// </summary>
    /// <param name="weapon"></param>
    public override void Damage(IWeapon weapon)
    {
        // Damage goes to whatever the cached aim ray hits, so it can be up to 0.05 s old. The shot
        // counter increases even when nothing is hit.
        AbsShooterHit hit = null;
        if (GetAimHit(out hit))
        {
            GameManager.Instance.Attack(hit.gameObject, gameObject, hit);
        }


        GameContext.Instance.og_shot_count++;
        UpdateCart();
    }

    public override bool IsShowTrajectory()
    {
        // Sniper shots never show a trajectory.
        if (weapon is SniperGun)
            return false;

        AbsShooterHit hit = null;
        if (GetAimHit(out hit))
        {
            int damage = GetWithParams<int>("ATK", hit);
            var aimItem = hit.gameObject.GetComponent<AbsItem>();
            // badGuy is null unless the aimed item is a combatant controller. IsLastShoot decides
            // from it and the ATK damage whether this is the killing shot, which hides the
            // trajectory.
            AbsItem badGuy = aimItem is AbsItemController<CombatantStateType> ? aimItem : null;

            if (GameCommander.Instance.IsLastShoot(this, badGuy, damage))
            {
                return false;
            }
        }
        return base.IsShowTrajectory();
    }

    public override bool IsShowFire()
    {
        // Muzzle fire uses exactly the trajectory rule, so a sniper shot or a last shot shows
        // neither.
        return IsShowTrajectory();
    }

    private void UpdateCart()
    {
        // Current and maximum ammo are written as og_cart_current and og_cart. weapon must already
        // be set, so this is called only after a weapon is equipped.
        GameContext.Instance.SetKv("og_cart_current", weapon.GetWeaponInfo().currentCart);
        GameContext.Instance.SetKv("og_cart", weapon.GetWeaponInfo().cart);
    }
    #endregion
    #endregion

    #region SoldierC
    #region IdleC

    public override IEnumerator ReloadC(IWeapon weapon)
    {
        //如果弹药有空就开始换弹
        if (weapon.GetWeaponInfo().currentCart < weapon.GetWeaponInfo().cart)
        {
            // A reload runs only when the magazine is not full; a full one yields SKIP at once.
            CameraOut();

            var weaponInfo = weapon.GetWeaponInfo();
            var reloadTime = weaponInfo.rld;
            combatantAnimation.CrossFade(currentAnimInfo.reloadAnim);

            TaskManager.Instance.Submit(new UIPlayerReloadTask(true, reloadTime));
            // The countdown runs while reloadTime ≥ 0, so an rld of 2 takes just over 2 s of
            // scaled time. Ammo is refilled only after it ends, so an interrupted reload leaves
            // currentCart unchanged.
            while (reloadTime >= 0)
            {
                reloadTime -= Time.deltaTime;
                yield return null;
            }
            TaskManager.Instance.Submit(new UIPlayerReloadTask(false, 0));
            weaponInfo.currentCart = weaponInfo.cart;
            UpdateCart();
        }
        else
        {
            yield return SKIP;
        }
    }

    public IEnumerator ReloadCTran()
    {
        // On an interrupted reload, the reload bar is hidden and the unchanged ammo values are
        // re-published.
        TaskManager.Instance.Submit(new UIPlayerReloadTask(false, 0));
        UpdateCart();
        yield return SKIP;
    }

    #endregion

    #region AimC

    public override Vector3 GetAimPosition()
    {
        AbsShooterHit hit = null;
        if (GetAimHit(out hit))
        {
            return hit.point;
        }
        // Returns Vector3.zero when nothing is under the aim ray.
        return Vector3.zero;
    }
    #endregion

    #region ChangeC

    public override IEnumerator ChangeC()
    {
        // The default is the hide-change animation and then the hide animation; the previous state
        // decides whether the standing variant is used instead.
        string anim = currentAnimInfo.hideChangeAnim;
        string lastAnim = currentAnimInfo.hideAnim;
        switch (TempLastEnum)
        {
            case CombatantStateType.Attack:
            case CombatantStateType.Aim:
                anim = currentAnimInfo.showChangeAnim;
                lastAnim = currentAnimInfo.shootAnim;
                Attacking = false;
                break;
            // After another Change, the standing change animation is chosen only if the current
            // animation name contains "stand".
            case CombatantStateType.Change:
                if (combatantAnimation.currentAnim.Contains("stand"))
                {
                    anim = currentAnimInfo.showChangeAnim;
                }
                break;
            case CombatantStateType.Idle:
            case CombatantStateType.Stand:
                anim = currentAnimInfo.showChangeAnim;
                break;
            case CombatantStateType.Crouch:
                break;
        }
        combatantAnimation.CrossFade(anim);

        // A 0.3 s wait lets the change animation run before the swap. A sniper in hand waits only
        // when the chosen animation contains "crouch".
        switch (weapon.weaponInfo.type)
        {
            case (int)ShooterConst.WeaponType.SniperGun:
                if(anim.Contains("crouch"))
                    yield return new WaitForSeconds(0.3f);
                break;
            default:
                yield return new WaitForSeconds(0.3f);
                break;
        }

        // The index flips between 0 and 1, so this relies on exactly two weapons being in the
        // list.
        var lastWeaponIndex = weaponIndex;
        weaponIndex = weaponIndex == 0 ? 1 : 0;
        ChangeWeapon(weapons[weaponIndex]);
        // The new weapon's icon goes first and the one just put away second.
        TaskManager.Instance.Submit(new UIPlayerUpdateGun(weapons[weaponIndex].weaponInfo.icon_id, weapons[lastWeaponIndex].weaponInfo.icon_id));
        UpdateCart();

        // Type of the newly equipped weapon: a sniper gets an extra 0.5 s before returning to the
        // previous animation.
        switch (weapon.weaponInfo.type)
        {
            case (int)ShooterConst.WeaponType.SniperGun:
                yield return new WaitForSeconds(0.5f);
                break;
        }

        // lastAnim is the hide animation, or the shoot animation when coming from Attack or Aim.
        if (!string.IsNullOrEmpty(lastAnim))
        {
            combatantAnimation.CrossFade(lastAnim);
        }
        yield return SKIP;
    }

    /// <summary>
    /// 切换武器，旧武器挂到后背
    /// </summary>
    /// <param name="weapon"></param>
    public override void ChangeWeapon(IWeapon weapon)
    {
        // The weapon leaving the hand goes onto weaponBack only when a back node is assigned;
        // otherwise it stays where it is.
        if (this.weapon != null && weaponBack != null)
        {
            this.weapon.gameObject.transform.parent = weaponBack;
            this.weapon.gameObject.transform.localPosition = Vector3.zero;
            this.weapon.gameObject.transform.localEulerAngles = Vector3.zero;
        }

        // weapon must be an AbsWeapon. It is parented to the current hand bone, or detached when
        // no AnimInfo is set yet, and then activated.
        var newWeapon = (AbsWeapon) weapon;
        newWeapon.gameObject.transform.parent = currentAnimInfo == null ? null : currentAnimInfo.handTrans;
        newWeapon.gameObject.transform.localPosition = Vector3.zero;
        newWeapon.gameObject.transform.localEulerAngles = Vector3.zero;
        newWeapon.gameObject.SetActiveRecursively(true);
        this.weapon = newWeapon;
        base.ChangeWeapon(weapon);

        // Recoil clip speed = clip length ÷ firing Interval, so one clip spans one shot: length
        // 0.5 and interval 0.1 give speed 5. This cast requires weapon to be an AbsGun.
        combatantAnimation.animation[currentAnimInfo.recoilAnim].speed = combatantAnimation.animation[currentAnimInfo.recoilAnim].length / ((AbsGun) weapon).Interval;
        CameraAction.Instance.SetAcc(weapon.GetWeaponInfo().acc);

        // After 0.3 s the weapon then in hand is checked, and an empty magazine triggers an
        // automatic reload.
        Handler.Instance.HandleDelay((info) =>
        {
            if (this.weapon.weaponInfo.currentCart <= 0)
            {
                TaskManager.Instance.Submit(new PlayerReloadTask());
            }
        }, 0.3f);
    }

    public virtual void AddWeapon(AbsWeapon weapon)
    {
        // Null or already-listed weapons are ignored. New ones are parented to the hand but
        // deactivated until ChangeWeapon activates one.
        if (!weapons.Contains(weapon) && weapon != null)
        {
            weapon.isRandomTrajectory = true;
            weapon.gameObject.transform.parent = currentAnimInfo.handTrans;
            weapon.gameObject.transform.localPosition = Vector3.zero;
            weapon.gameObject.transform.localEulerAngles = Vector3.zero;
            weapon.gameObject.SetActiveRecursively(false);
            weapons.Add(weapon);

            // Sniper guns owned by the player have their laser line destroyed and the reference
            // cleared.
            if (weapon is SniperGun)
            {
                var sniper = (SniperGun) weapon;
                Destroy(sniper.laserLine);
                sniper.laserLine = null;
            }
        }
    }

    public virtual void RemoveWeapon(AbsWeapon weapon)
    {
        if (weapon != null)
        {
            if (weapons.Contains(weapon))
                weapons.Remove(weapon);

            // The weapon's GameObject is destroyed whether or not it was in the list.
            Destroy(weapon.gameObject);
        }
    }
    #endregion

    #region ShowC
    public override IEnumerator ShowC(IBlindage blindage)
    {
        // Already in a standing shoot, fire or crouch-to-stand animation: the camera zooms in at
        // once. Otherwise the show animation plays first and there is a 0.3 s wait.
        if (combatantAnimation.currentAnim == "stand_shoot_left" ||
            combatantAnimation.currentAnim == "stand_shoot_right" ||
            combatantAnimation.currentAnim == "crouch2stand_left" ||
            combatantAnimation.currentAnim == "crouch2stand_right" ||
            combatantAnimation.currentAnim == "stand_fire_left" ||
            combatantAnimation.currentAnim == "stand_fire_right"
            )
        {
            CameraIn();
        }
        else
        {
            combatantAnimation.CrossFade(currentAnimInfo.showAnim, 0.25f);
            CameraIn();
            yield return new WaitForSeconds(0.3f);
        }
        combatantAnimation.CrossFade(currentAnimInfo.shootAnim, 0.25f);
    }
    #endregion

    #region HideC
    public override IEnumerator HideC(IBlindage blindage)
    {
        // Taking cover returns the camera to idle mode, then cross-fades to the hide animation.
        CameraOut();
        combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
        yield return SKIP;
    }

    #endregion

    #region DieC
    public override IEnumerator DieC(params object[] messageParams)
    {
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_dead");
        CameraOut();

        // Death disables this component, its running flag, the NavMeshAgent and the behavior tree,
        // after the death sound and camera reset.
        enabled = false;
        running = false;
        navMeshAgent.enabled = false;
        behaviorTree.started = false;
        yield return SKIP;
    }
    #endregion

    #endregion

    #region Skills
    /// <summary>
    /// Base availability is checked first; a false result is returned unchanged. For slots 0–2, a
    /// positive extra count makes the skill available; otherwise the item count must be above 0.
    /// With extra 0 and count 0 the result is false. Other indexes keep the base result.
    /// </summary>
    public override bool IsSkillAvailable(int index)
    {
        var skill = GetSkill(index);
        var result = base.IsSkillAvailable(index);
        if (!result)
            return result;
        switch (index)
        {
            case 0:
                if (GameContext.Instance.player_skill1_extra > 0)
                {
                    result = true;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    if (item.count <= 0)
                        result = false;
                }
                break;
            case 1:
                if (GameContext.Instance.player_skill2_extra > 0)
                {
                    result = true;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    if (item.count <= 0)
                        result = false;
                }
                break;
            case 2:
                if (GameContext.Instance.player_skill3_extra > 0)
                {
                    result = true;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    if (item.count <= 0)
                        result = false;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Dispatches to the coroutine matching the skill's concrete type. A skill with no matching
    /// case yields SKIP but still goes through the consumption below.
    /// </summary>
    public override IEnumerator UseSkillC(AbsSkill skill)
    {
        var coroutine = ShooterMessageHelper.OnTypeC(skill)
            .Case<GrenadeSkill>(UseGrenade)
            .Case<HealSkill>(UseHeal)
            .Case<RpgSkill>(UseRpg).Case<BomberSkill>(UseBomber).coroutine;
        if (coroutine != null)
        {
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
        else
        {
            yield return SKIP;
        }

        // One use is consumed after the coroutine finishes, with the extra counter taking priority
        // over the stored item count, the same order IsSkillAvailable checks.
        var skillIndex = GetSkillIndex(skill);
        switch (skillIndex)
        {
            case 0:
                if (GameContext.Instance.player_skill1_extra > 0)
                {
                    GameContext.Instance.player_skill1_extra--;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    ShooterData.Instance.UpdateItemInfo("Use", item, -1, true, true);
                }
                break;
            case 1:
                if (GameContext.Instance.player_skill2_extra > 0)
                {
                    GameContext.Instance.player_skill2_extra--;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    ShooterData.Instance.UpdateItemInfo("Use", item, -1, true, true);
                }
                break;
            case 2:
                if (GameContext.Instance.player_skill3_extra > 0)
                {
                    GameContext.Instance.player_skill3_extra--;
                }
                else
                {
                    var item = ShooterData.Instance.GetItemInfo(skill.skillInfo.ID);
                    ShooterData.Instance.UpdateItemInfo("Use", item, -1, true, true);
                }
                break;
        }

        // Every use is reported through the Booster_Use analytics call, with the install day and
        // the highest mission.
        FlurryLogger.Instance.Booster_Use(skill.skillInfo.ID, GameContext.Instance.st_install_day, GameContext.Instance.st_mission_max);
    }

    /// <summary>
    /// When a skill is cut short, the per-frame projector subscription is disposed, the skill's
    /// projector and held grenade are hidden, and the gun in hand comes back from the rpg.
    /// </summary>
    public virtual IEnumerator UseSkillCTran()
    {
        // Hides the reload bar that the grenade and bomber coroutines show during their wind-up.
        TaskManager.Instance.Submit(new UIPlayerReloadTask(false, 0));
        if (runningSkillDisposable != null)
        {
            runningSkillDisposable.Dispose();
            runningSkillDisposable = null;
        }

        ShooterMessageHelper.OnType(runningSkill).Case<GrenadeSkill>
            ((theSkill) =>
            {
                theSkill.EnableProjector(false);
                theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);
            }).Case<RpgSkill>((theSkill) =>
            {
                theSkill.EnableProjector(false);
                // The rpg case re-equips weapons[weaponIndex], the slot weapon that was in hand
                // before UseRpg swapped to the rpg.
                ChangeWeapon(weapons[weaponIndex]);
            }).Case<BomberSkill>((theSkill) =>
            {
                theSkill.EnableProjector(false);
            });
        yield return SKIP;
    }

    /// <summary>
    /// 触发技能通知
    /// </summary>
    /// <param name="skill">技能</param>
    private void TriggerSkill(AbsSkill skill)
    {
        // The skill's position in skills picks which cooldown ticker restarts; positions beyond 2
        // have no ticker.
        for (int i = 0; i < skills.Count; i++)
        {
            if (skill.Equals(skills[i]))
            {
                switch (i)
                {
                    case 0:
                        messageTickers.Trigger(MessageType.UseSkill1);
                        break;
                    case 1:
                        messageTickers.Trigger(MessageType.UseSkill2);
                        break;
                    case 2:
                        messageTickers.Trigger(MessageType.UseSkill3);
                        break;
                }
            }
        }
    }

    #region UseGrenade

    /// <summary>
    /// Aiming phase: hides behind cover, shows the projector and the grenade in the throwing hand,
    /// and starts the projector at the aim point clamped to 50 units.
    /// </summary>
    private IEnumerator UseGrenade(GrenadeSkill theSkill)
    {
        combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
        runningSkill = theSkill;
        CameraOut();
        theSkill.srcPosition = selfTransform.position;

        theSkill.EnableProjector(true);
        theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, true);

        var hitPoint = GetProjectorPoint(50f);
        theSkill.InitProjector(hitPoint);

        //更新投射器位置
        var disposable = Observable.EveryUpdate().Subscribe(l =>
        {
            var point = GetProjectorPoint(50f);
            // Each frame the projector eases 10% of the way toward the current aim point while
            // more than 0.1 units away: a gap of 2 units closes by 0.2.
            if (Vector3.Distance(hitPoint, point) > 0.1f)
            {
                hitPoint = Vector3.Lerp(hitPoint, point, 0.1f);
            }
            theSkill.UpdateProjector(hitPoint);
        });
        // Stored so that UseSkillCTran can stop the tracking if the state is left mid-throw.
        runningSkillDisposable = disposable;

        TaskManager.Instance.Submit(new UIPlayerReloadTask(true, 3));
        yield return new WaitForSeconds(0.5f);

        TaskManager.Instance.Submit(new UIPlayerReloadTask(false, 0));
        combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
        yield return new WaitForSeconds(0.3f);
        // Tracking stops before release, so the target is the last eased hitPoint, not the live
        // aim point.
        disposable.Dispose();
        runningSkillDisposable = null;

        theSkill.EnableGrenade(currentAnimInfo.throwHandTrans, false);

        // The throw starts from the hand bone's position at release, replacing the body position
        // set earlier.
        theSkill.srcPosition = currentAnimInfo.throwHandTrans.position;
        theSkill.dstPosition = hitPoint;
        theSkill.Start();
        GameContext.Instance.og_grenade_used++;	
        yield return new WaitForSeconds(0.3f);
        // Re-equipping the same weapon re-parents and reactivates it and re-arms the delayed
        // empty-magazine reload check.
        ChangeWeapon(weapon);
        
        // The cooldown restarts only after a complete throw. An interrupted throw leaves the
        // ticker as it was, and UseSkillC still consumes a use.
        TriggerSkill(theSkill);
        runningSkill = null;
    }
    #endregion

    #region UseBomber
    IEnumerator UseBomber(BomberSkill theSkill)
    {
        combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
        runningSkill = theSkill;
        CameraOut();

        // A 0.5 s reload bar covers the call-in animation and is hidden 0.5 s after the bombs are
        // released.
        TaskManager.Instance.Submit(new UIPlayerReloadTask(true, 0.5f));

        AbsShooterHit hit = null;
        // The aim hit is read only once, before the 0.8 s wait, and its point is used as the
        // target; with nothing aimed, no bombs fall.
        GetAimHit(out hit);
        combatantAnimation.CrossFade(currentAnimInfo.throwAnim);
        yield return new WaitForSeconds(0.8f);
        if (hit != null)
        {
            theSkill.srcPosition = selfTransform.position;
            theSkill.dstPosition = hit.point;

            theSkill.Start();
        }
        // The cooldown and the bomber counter update even when nothing was aimed and no bombs
        // fell.
        TriggerSkill(theSkill);
        runningSkill = null;
        GameContext.Instance.og_bomber_used++;
        yield return new WaitForSeconds(0.5f);
        TaskManager.Instance.Submit(new UIPlayerReloadTask(false, 0));
        
    }
    #endregion

    #region UseHeal
    IEnumerator UseHeal(HealSkill theSkill)
    {
        CameraOut();
        //血<5%触发加血成就
        if ((characterInfo.currentHp * 1.0f / (Get<int>("HP") * 1.0f)) <= 0.05f)
        {
            // With currentHp 4 of HP 100 the ratio is 0.04, so the counter goes up; at 6 it is
            // 0.06 and nothing is counted.
            GameContext.Instance.st_heal_intime = GameContext.Instance.st_heal_intime + 1;
        }
        theSkill.target = this;
        theSkill.Start();
        TriggerSkill(theSkill);
        yield return SKIP;
    }
    #endregion

    #region UseRpg

    private IEnumerator UseRpg(RpgSkill theSkill)
    {
        AbsShooterHit hit = null;
        // The weapon in hand is saved so it can be restored once the rocket is fired.
        var oldWeapon = CurrentWeapon();
        runningSkill = theSkill;

        string anim = currentAnimInfo.showChangeAnim;
        // The change animation follows the state before the skill: crouching uses the hide
        // variant; every other listed state keeps the standing variant.
        switch (LastEnum)
        {
            case CombatantStateType.Aim:
            case CombatantStateType.Attack:
                anim = currentAnimInfo.showChangeAnim;
                break;
            case CombatantStateType.Change:
                break;
            case CombatantStateType.Idle:
            case CombatantStateType.Stand:
                anim = currentAnimInfo.showChangeAnim;
                break;
            case CombatantStateType.Crouch:
                anim = currentAnimInfo.hideChangeAnim;
                break;
        }
        combatantAnimation.CrossFade(anim);
        yield return new WaitForSeconds(0.3f);

        // The camera switches to aim mode, centred on the aim point when there is one, before the
        // rpg model is equipped.
        if (GetAimHit(out hit))
        {
            CameraAction.Instance.SetCurrentAction(typeof (AimAction), hit.point);
        }
        else
        {
            CameraAction.Instance.SetCurrentAction(typeof (AimAction));
        }
        // rpg is the launcher weapon; equipping it moves the saved weapon onto the back node.
        ChangeWeapon(rpg);

        combatantAnimation.CrossFade(currentAnimInfo.rpgAnim);
        theSkill.EnableProjector(true);
        GetAimHit(out hit);
        if (hit != null)
        {
            theSkill.InitProjector(hit.point);
        }

        //更新投射器位置
        var disposable = Observable.EveryUpdate().Subscribe(l =>
        {
            // Unlike the grenade, the projector follows the raw aim point each frame with no
            // easing, for the full 3 s.
            GetAimHit(out hit);
            if (hit != null)
            {
                theSkill.UpdateProjector(hit.point);
            }
        });
        runningSkillDisposable = disposable;
        yield return new WaitForSeconds(3);
        //技能eff延迟3秒
        disposable.Dispose();
        runningSkillDisposable = null;
        // The rocket fires only if, after the wait, the aim ray hits something less than 100 units
        // away. It takes its fire position and missile from the rpg.
        if (GetAimHit(out hit) && hit.distance < 100)
        {
            theSkill.target = hit.point;
            theSkill.firePosition = rpg.firePosition;
            theSkill.missile = ((Rpg)rpg).missile;
            theSkill.Start();
        }

        yield return new WaitForSeconds(0.3f);
        // The previous weapon comes back and the cooldown restarts whether or not the rocket was
        // fired.
        ChangeWeapon(oldWeapon);
        TriggerSkill(theSkill);
        runningSkill = null;
    }
    #endregion
    #endregion

    #region Camera

    public virtual void CameraIn()
    {
        if (weapon != null && weapon.weaponInfo!=null)
        {
            SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.idleTime;
            var state = typeof (AimAction);
            // A sniper gets the scope camera, the scope UI and the zoom sound; every other weapon
            // gets the standard aim camera and aim UI.
            switch (weapon.weaponInfo.type)
            {
                case (int) ShooterConst.WeaponType.SniperGun:
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_zoomin");
                    state = typeof(SniperAction);
                    TaskManager.Instance.Submit(new UIShowSniperUITask(true));
                    TaskManager.Instance.Submit(new UIShowIdleUITask(false));
                    TaskManager.Instance.Submit(new UIShowAimUITask(false));
                    break;
                default:
                    state = typeof(AimAction);
                    TaskManager.Instance.Submit(new UIShowSniperUITask(false));
                    TaskManager.Instance.Submit(new UIShowIdleUITask(false));
                    TaskManager.Instance.Submit(new UIShowAimUITask(true));
                    break;
            }

            AbsShooterHit hit = null;
            // The camera action receives the aim point when the cached ray has a hit, otherwise no
            // target.
            if (GetAimHit(out hit))
            {
                CameraAction.Instance.SetCurrentAction(state, hit.point);
            }
            else
            {
                CameraAction.Instance.SetCurrentAction(state);
            }
        }
    }

    public virtual void CameraOut()
    {
        if (weapon != null && weapon.weaponInfo != null)
        {
            // Leaving aim mode always shows the idle UI; a sniper also sets idleTime to
            // sniperOutTime.
            switch (weapon.weaponInfo.type)
            {
                case (int)ShooterConst.WeaponType.SniperGun:
                    SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.sniperOutTime;
                    TaskManager.Instance.Submit(new UIShowSniperUITask(false));
                    TaskManager.Instance.Submit(new UIShowIdleUITask(true));
                    TaskManager.Instance.Submit(new UIShowAimUITask(false));
                    break;
                default:
                    SingletonScript<ShooterGameTricker>.Instance.idleTime = SingletonScript<ShooterGameTricker>.Instance.idleTime;
                    TaskManager.Instance.Submit(new UIShowSniperUITask(false));
                    TaskManager.Instance.Submit(new UIShowIdleUITask(true));
                    TaskManager.Instance.Submit(new UIShowAimUITask(false));
                    break;
            }
            

            AbsShooterHit hit = null;
            // The zoom-out sound is chosen by checking the camera action before it is replaced by
            // IdleAction.
            if (CameraAction.Instance.currentAction is SniperAction)
            {
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_zoomout");
            }
            if (GetAimHit(out hit))
            {
                CameraAction.Instance.SetCurrentAction(typeof(IdleAction), hit.point);
            }
            else
            {
                CameraAction.Instance.SetCurrentAction(typeof(IdleAction));
            }
        }
    }
    #endregion

    public override IEnumerator GotoC(IBlindage targetBlindage)
	{
        // Both blindage navigation buttons are hidden while moving; OnArrive shows them again.
        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52", false));
        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51", false));
        CameraOut();
        var coroutine = base.GotoC(targetBlindage);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        
		yield return SKIP;
	}

    /// <summary>
    /// 如果没取到，强制碰撞
    /// </summary>
    /// <param name="forceHit"></param>
    public static void ForceHit(bool forceHit, AbsShooterHit hit = null)
    {
        // While forceHit is true, GetAimHit returns this hit and true without raycasting, even
        // when the hit is null. Clearing it sets the cached result to false, and since
        // sLastHitTime is untouched, misses are reported until the next 0.05 s refresh.
        sForceHit = forceHit;
        sResult = forceHit;
        sHit = hit;
    }

    /// <summary>
    /// The cache is static and so shared by all instances. Calls less than 0.05 s of real time
    /// apart, unaffected by timeScale, reuse the previous hit and result.
    /// </summary>
    public static bool GetAimHit(out AbsShooterHit hit)
    {
        if (sForceHit)
        {
            hit = sHit;
            return true;
        }

        if (Time.realtimeSinceStartup - sLastHitTime > 0.05f)
        {
            sLastHitTime = Time.realtimeSinceStartup;
            //忽略掉玩家层的碰撞
            if (layerMask == -1)
            {
                // The -1 value marks the mask as not yet built; it is built once, excluding the
                // Player, DummyLookAt and IK layers.
                layerMask = LayerHelper.ExceptLayer(LayerMask.NameToLayer("Player")
                                                    , LayerMask.NameToLayer("DummyLookAt")
                                                    , LayerMask.NameToLayer("IK"));
            }
            
            if (aimCamera == null)
            {
                // The camera is looked up once from the object pool and kept in the static field.
                aimCamera = GameObjectPool.Instance.FindComponent<Camera>("PlayerCamera");
            }
            
            // The ray goes from PlayerCamera through GetAimScreenPosition, and both the hit and
            // the result are cached for later calls.
            var result = ShooterHitHelper.Raycast(aimCamera.ScreenPointToRay(GetAimScreenPosition()), out hit, layerMask);
            sHit = hit;
            sResult = result;

            return result;
        }
        hit = sHit;
        return sResult;
    }

    public static Vector3 GetProjectorPoint(float distance)
    {
        AbsShooterHit hit = null;
        GetAimHit(out hit);

        // Past the given distance, or with nothing hit, the point is clamped onto the camera ray,
        // so with distance 50 a hit at 120 gives the point 50 units along the ray.
        if (hit == null || hit.distance >distance)
        {
           var ray = Camera.main.ScreenPointToRay(GetAimScreenPosition());
           return ray.origin + ray.direction.normalized*distance;
        }
        else
        {
            return hit.point;
        }
    }

    public static Vector2 GetAimScreenPosition()
    {
        // Computed once as the screen centre, so 1920×1080 gives (960, 540), and kept for later
        // calls.
        if (aimPosition == Vector2.zero)
        {
            aimPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }
        return aimPosition;
    }

	public void Zoom(float value)
	{

	}

	public void Shake(float value)
	{
        CameraAction.Instance.Shake(value);
    }

	public void ResetSight()
	{

	}

	public override void OnArrive(IBlindage blindage)
	{
	    var arriveBlindage = (AbsBlindage)blindage;
        CameraAction.Instance.SetBlindageInfo(arriveBlindage.blindageInfo);
        // btn52 and its box are shown only when there is a previous blindage, btn51 and its box
        // only when there is a next one.
        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52", arriveBlindage.LastBlindage != null));
        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51", arriveBlindage.NextBlindage != null));

        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn52box", arriveBlindage.LastBlindage != null));
        TaskManager.Instance.Submit(new UIShowUIWidgetTask("war_01_btn51box", arriveBlindage.NextBlindage != null));
        base.OnArrive(blindage);

        // On arrival, an empty magazine triggers an automatic reload after 0.3 s.
        Handler.Instance.HandleDelay((info) =>
        {
            if (weapon.weaponInfo.currentCart <= 0)
            {
                TaskManager.Instance.Submit(new PlayerReloadTask());
            }

        }, 0.3f);
	}

    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input)
    {
        // The current state is published to GameContext before each tick of the base state logic.
        GameContext.Instance.playerState = stateType;
        var coroutine = base.OnTick(stateType, input);
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

	/// <summary>
	/// Read by AttackC's loop; AttackCTran and ChangeC clear it to stop firing.
	/// </summary>
	public bool Attacking
	{
	    get { return attacking; }
	    set { attacking = value; }
	}

    private bool attacking;

    /// <summary>
    /// This controller always answers false.
    /// </summary>
    public override bool IsShowDamage()
    {
        return false;
    }

    public virtual void OnComboTrigger()
    {
        // playerTag is only set in Awake's weapon callback, so a combo before then hits a null
        // tag.
        playerTag.combo.ComboTrigger();
    }
}
