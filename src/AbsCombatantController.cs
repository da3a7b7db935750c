/*
 * Each frame Update checks whether an idle combatant in cover should use a skill or aim, and
 * TryAct gates both. That gate needs the combatant's own ticker and the commander's CanDo, and it
 * takes a commander lock. OnTick releases that lock when the Attack or UseSkill coroutine ends.
 * OnTick maps each state to a coroutine. Cover moves go through Init, GotoC and OnBlindageEvent,
 * which keep OnBlindageEvent subscribed only to the current blindage. Writes to CURRENT_HP pass
 * through OnValueDictChange, which clamps them and starts Die.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
using Jalrinor.Shooter.Skills;
using Jalrinor.Times;

/// <summary>
/// A fighter: holds weapons, skills and cover, runs its states through the behaviour tree and
/// keeps HP, CURRENT_HP and ATK in its value dictionary. When idle in cover it decides, under its
/// own and its camp's cooldowns, to use a skill or to aim (only combatants with those tickers).
/// </summary>
public abstract class AbsCombatantController : AbsItemController<CombatantStateType>, IWeaponHolder, IShirker {
    /// <summary>
    /// Gives subclasses the behaviour tree's SKIP value under a shorter name.
    /// </summary>
    public static object SKIP = AbsBehaviorTree<ItemInput<CombatantStateType>>.SKIP;

    public AbsWeapon weapon;
    public List<AbsWeapon> weapons = new List<AbsWeapon>();
    public Jalrinor.Excel.CharacterInfo characterInfo;
    public CombatantAnimation combatantAnimation;
    public NavMeshAgent navMeshAgent;
    /// <summary>
    /// DieC clears this and Restart sets it again; while it is false Update makes no decisions.
    /// </summary>
    public bool running = true;
    public GameObjectRecycle.GoRecycleItem recycleItem;
    public List<AbsSkill> skills = new List<AbsSkill>();
    /// <summary>
    /// Set by RandomAimPosition and cleared by OnLeave and Restart; when it is null, GetAimPosition
    /// falls back to a point ahead of the muzzle.
    /// </summary>
    public Transform aimTrans;
    /// <summary>
    /// The current cover; while it is non-null, OnBlindageEvent is subscribed to its onItemEvent.
    /// </summary>
    protected AbsBlindage blindage;

    public AbsBlindage CurrentBlindage {
        get { return blindage; }
        set { blindage = value; }
    }

    public override void Awake() {
        base.Awake();
        if ( characterInfo == null ) {
            characterInfo = new Jalrinor.Excel.CharacterInfo();
        }
        if ( combatantAnimation == null ) {
            combatantAnimation = GetComponentInChildren<CombatantAnimation>();
        }
        if ( navMeshAgent == null ) {
            navMeshAgent = GetComponent<NavMeshAgent>();
        }
        if ( behaviorTree == null ) {
            behaviorTree = gameObject.AddComponent<SoldierBehaviorTree>();
        }
        // HP and CURRENT_HP read from characterInfo, and only CURRENT_HP has a setter.
        valueDict.Register<int>( ValueDict.HP, () => characterInfo.hp );
        valueDict.Register<int>( ValueDict.CURRENT_HP, () => characterInfo.currentHp, ( value ) => characterInfo.currentHp = value );
        // ATK adds the held weapon's dmg, cast to int, to the base atk: atk 20 with dmg 7.9 gives
        // 27, and with no weapon it gives 20.
        valueDict.Register<int>( ValueDict.ATK, () => characterInfo.atk + ( weapon != null && weapon.weaponInfo != null ? (int)weapon.weaponInfo.dmg : 0 ) );
    }

    public virtual void Update() {
        // The tickers update before the early returns, so cooldowns keep running while stopped,
        // dead or out of cover.
        messageTickers.Update();
        if ( !started || !running || behaviorTree == null || behaviorTree.input == null || !behaviorTree.started ) {
            return;
        }
        ItemInput<CombatantStateType> input = behaviorTree.input;
        // Decides only when in cover, not dead, and with no state running or queued.
        if ( blindage == null || input.CurrentEnum == CombatantStateType.Die || input.RunningEnum != CombatantStateType.None || input.NextEnum != CombatantStateType.None ) {
            return;
        }
        // Skills are tried in list order and the first that passes wins; the return keeps Aim from
        // also firing in the same frame.
        for ( int i = 0; i < skills.Count; i++ ) {
            MessageType message;
            // TryAct comes last because it has side effects (the commander's Do and Lock and its
            // own ticker), so it runs only once the skill qualifies; IsSkillAvailable checks a
            // separate per-slot ticker, so both must be free.
            if ( SkillMessage( skills[i], out message ) && IsSkillAvailable( i ) && TryAct( message ) ) {
                RandomAimPosition();
                // The tags carry the message so that OnTick can release this lock when UseSkill
                // ends.
                input.tags = new object[] { message };
                ChangeState( CombatantStateType.UseSkill, skills[i] );
                return;
            }
        }
        if ( TryAct( MessageType.Aim ) ) {
            RandomAimPosition();
            if ( aimTrans != null ) {
                ChangeState( CombatantStateType.Aim );
            } else {
                // With no target, Aim will not run, so the lock is released at once; the camp's Do
                // and the ticker trigger have already happened.
                commander.Unlock( MessageType.Aim, this );
            }
        }
    }

    /// <summary>
    /// Grenade and RPG skills always qualify; a heal qualifies only when hurt (currentHp 80 of hp
    /// 100 gives true). Any other skill type gives false with the message left at UseGrenade.
    /// </summary>
    private bool SkillMessage( AbsSkill skill, out MessageType message ) {
        message = MessageType.UseGrenade;
        if ( skill is RpgSkill ) {
            message = MessageType.UseRpg;
        } else if ( skill is HealSkill ) {
            message = MessageType.UseHeal;
            return characterInfo.currentHp < characterInfo.hp;
        }
        return skill is GrenadeSkill || skill is RpgSkill;
    }

    // Own ticker ready and the camp allows it: the camp's cooldown starts and this one holds the lock.
    private bool TryAct( MessageType message ) {
        KeyTickers<MessageType>.Ticker ticker = messageTickers.FindTicker( message );
        // A message with no ticker never acts, as does a running ticker, a missing commander or a
        // refusal from the camp.
        if ( ticker == null || ticker.IsRunning() || commander == null || !commander.CanDo( message, this ) ) {
            return false;
        }
        commander.Do( message );
        commander.Lock( message, this );
        messageTickers.Trigger( message );
        return true;
    }

    /// <summary>
    /// Detaches from the cover's events and stops every skill.
    /// </summary>
    public virtual void OnDestroy() {
        if ( blindage != null ) {
            blindage.onItemEvent -= OnBlindageEvent;
        }
        for ( int i = 0; i < skills.Count; i++ ) {
            skills[i].Stop();
        }
    }

    /// <summary>
    /// Unlisted states, such as None, yield a single empty frame.
    /// </summary>
    public override IEnumerator OnTick( CombatantStateType stateType, ItemInput<CombatantStateType> input ) {
        IEnumerator coroutine = null;
        switch ( stateType ) {
            case CombatantStateType.Init:
                coroutine = Init();
                break;
            case CombatantStateType.Idle:
                coroutine = IdleC();
                break;
            case CombatantStateType.Stand:
                coroutine = StandC();
                break;
            case CombatantStateType.Crouch:
                coroutine = CrouchC();
                break;
            case CombatantStateType.Change:
                coroutine = ChangeC();
                break;
            case CombatantStateType.Aim:
                coroutine = AimC();
                break;
            case CombatantStateType.Attack:
                coroutine = AttackC();
                break;
            case CombatantStateType.Reload:
                // Reloads the weapon passed as the first message, or otherwise the held weapon.
                coroutine = ReloadC( input.messages != null && input.messages.Length > 0 && input.messages[0] is IWeapon ? (IWeapon)input.messages[0] : weapon );
                break;
            case CombatantStateType.Goto:
                coroutine = GotoC( input.messages != null && input.messages.Length > 0 ? input.messages[0] as IBlindage : null );
                break;
            case CombatantStateType.UseSkill:
                coroutine = UseSkillC( input.messages != null && input.messages.Length > 0 ? input.messages[0] as AbsSkill : null );
                break;
            case CombatantStateType.Die:
                coroutine = DieC( input.messages );
                break;
        }
        if ( coroutine == null ) {
            yield return null;
            yield break;
        }
        // Steps the inner coroutine by hand, so the unlocks below run only after it has finished.
        while ( coroutine.MoveNext() ) {
            yield return coroutine.Current;
        }
        // Attack releases the Aim lock that Update's TryAct( MessageType.Aim ) took; UseSkill
        // releases the message stored in tags and then clears them.
        if ( commander != null && stateType == CombatantStateType.Attack ) {
            commander.Unlock( MessageType.Aim, this );
        } else if ( commander != null && stateType == CombatantStateType.UseSkill && input.tags != null && input.tags.Length > 0 && input.tags[0] is MessageType ) {
            commander.Unlock( (MessageType)input.tags[0], this );
            input.tags = null;
        }
    }

    public override void Handle<T>( IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages ) {
        // The Aimed ticker is always triggered; the case result is true only for a source in
        // another camp while this combatant is not dead.
        switchMessage.Case( MessageType.Aimed, () => {
            messageTickers.Trigger( MessageType.Aimed );
            return source is AbsItem && ( (AbsItem)source ).camp != camp && CurrentEnum != CombatantStateType.Die;
        } );
        base.Handle( source, switchMessage, messages );
    }

    // CURRENT_HP stays within 0..HP; reaching 0 starts Die with the operator's messages (the
    // killer and the hit), and the player's death posts the loss.
    public override void OnValueDictChange<T>( string key, ref T value, [Optional] T oldValue, AbsOperator valueOperator = null ) {
        base.OnValueDictChange( key, ref value, oldValue, valueOperator );
        if ( key != ValueDict.CURRENT_HP || !( value is int ) ) {
            return;
        }
        // With hp 100, a value of -15 becomes 0 and a value of 130 becomes 100; the clamped number
        // is written back through ref.
        int hp = Mathf.Clamp( (int)(object)value, 0, characterInfo.hp );
        value = (T)(object)hp;
        // Die starts only once: the clamped value must be 0, characterInfo.currentHp must still be
        // above 0, and the state must not already be Die.
        if ( hp > 0 || characterInfo.currentHp <= 0 || CurrentEnum == CombatantStateType.Die ) {
            return;
        }
        ChangeState( CombatantStateType.Die, valueOperator != null && valueOperator.messages != null ? valueOperator.messages : new object[0] );
        if ( this == SingletonScript<GameManager>.Instance.inputController ) {
            string state = SingletonScript<GameManager>.Instance.IsPvp() ? "STATE_PVP_LOSE" : "STATE_LOSE";
            // The loss is posted one second later, as STATE_PVP_LOSE in PvP and STATE_LOSE
            // otherwise.
            SingletonScript<Handler>.Instance.HandleDelay( ( message ) => GameManager.Post( GameEvent.GameEventType.GameOver, state ), 1f );
        }
    }

    #region States
    // Takes the cover it was placed at (CurrentBlindage), if any.
    public virtual IEnumerator Init() {
        // Without a cover, Init just waits one frame.
        if ( blindage == null ) {
            yield return null;
            yield break;
        }
        AbsBlindage target = blindage;
        // Removing before adding keeps the handler from being subscribed twice.
        target.onItemEvent -= OnBlindageEvent;
        target.onItemEvent += OnBlindageEvent;
        // Uses the cover's shirkerPosition when it is set, and otherwise the cover's own
        // transform.
        selfTransform.position = ( target.shirkerPosition != null ? target.shirkerPosition : target.transform ).position;
        selfTransform.rotation = TargetRotation( target );
        target.OnPreArrive( this );
        IEnumerator coroutine = OnPreArrive( target );
        while ( coroutine.MoveNext() ) {
            yield return coroutine.Current;
        }
        target.OnArrive( this );
        OnArrive( target );
    }

    public virtual IEnumerator IdleC() {
        yield return null;
    }

    public virtual IEnumerator StandC() {
        yield return null;
    }

    /// <summary>
    /// Returns Hide's enumerator, so Crouch lasts exactly as long as HideC.
    /// </summary>
    public virtual IEnumerator CrouchC() {
        return Hide();
    }

    public virtual IEnumerator ChangeC() {
        yield return null;
    }

    public virtual IEnumerator AimC() {
        RandomAimPosition();
        if ( weapon != null ) {
            weapon.LookAt( GetAimPosition() );
        }
        yield return null;
    }

    public virtual IEnumerator AttackC() {
        if ( weapon != null ) {
            IEnumerator coroutine = weapon.Use( this );
            while ( coroutine.MoveNext() ) {
                yield return coroutine.Current;
            }
        }
    }

    public virtual IEnumerator ReloadC( IWeapon weapon ) {
        if ( weapon == null ) {
            yield break;
        }
        // Waits rld seconds, then refills currentCart to cart.
        yield return new WaitForSeconds( weapon.GetWeaponInfo().rld );
        weapon.GetWeaponInfo().currentCart = weapon.GetWeaponInfo().cart;
    }

    public virtual IEnumerator ShowC( IBlindage blindage ) {
        yield return null;
    }

    public virtual IEnumerator HideC( IBlindage blindage ) {
        yield return null;
    }

    public IEnumerator Show() {
        return ShowC( blindage );
    }

    public IEnumerator Hide() {
        return HideC( blindage );
    }

    // Leaves the old cover, runs to the new one (reserved at once), turns into it, then arrives.
    public virtual IEnumerator GotoC( IBlindage targetBlindage ) {
        AbsBlindage target = targetBlindage as AbsBlindage;
        // Refuses a cover held by someone else; the current shirker of that cover may re-enter it.
        if ( target == null || ( !target.IsAvailable && target.CurrentShirker != (IShirker)this ) ) {
            yield return null;
            yield break;
        }
        if ( blindage != null ) {
            blindage.onItemEvent -= OnBlindageEvent;
            // Moving to the same cover skips OnLeave, so aimTrans is kept.
            if ( blindage != target ) {
                blindage.OnLeave( this );
                OnLeave( blindage );
            }
        }
        // The new cover's OnPreArrive and the switch of blindage both happen before the walk, so
        // events of the new cover can reach OnBlindageEvent on the way.
        target.OnPreArrive( this );
        blindage = target;
        target.onItemEvent += OnBlindageEvent;
        Vector3 destination = ( target.shirkerPosition != null ? target.shirkerPosition : target.transform ).position;
        if ( navMeshAgent != null ) {
            navMeshAgent.enabled = true;
            navMeshAgent.SetDestination( destination );
            // One frame passes after SetDestination before remainingDistance is first read.
            yield return null;
            // The walk ends within 0.1 units, or as soon as blindage is no longer this target, for
            // example when OnBlindageEvent has cleared it.
            while ( blindage == target && navMeshAgent.remainingDistance > 0.1f ) {
                target.OnGoto( this );
                OnGoto( target );
                yield return null;
            }
            navMeshAgent.enabled = false;
        }
        // Snaps to the exact spot, whether or not the agent got there.
        selfTransform.position = destination;
        Quaternion targetRotation = TargetRotation( target );
        // Lerps by deltaTime / changeLegRotateTime each frame until within 5 degrees, then snaps
        // to the target rotation.
        while ( Quaternion.Angle( selfTransform.rotation, targetRotation ) > 5f ) {
            selfTransform.rotation = Quaternion.Lerp( selfTransform.rotation, targetRotation, Time.deltaTime / SingletonScript<ShooterGameTricker>.Instance.changeLegRotateTime );
            yield return null;
        }
        selfTransform.rotation = targetRotation;
        IEnumerator coroutine = OnPreArrive( target );
        while ( coroutine.MoveNext() ) {
            yield return coroutine.Current;
        }
        target.OnArrive( this );
        OnArrive( target );
    }

    /// <summary>
    /// Starts the skill and finishes after one frame; the skill's own work is not awaited here.
    /// </summary>
    public virtual IEnumerator UseSkillC( AbsSkill skill ) {
        if ( skill != null ) {
            skill.Start();
        }
        yield return null;
    }

    public virtual IEnumerator DieC( params object[] messageParams ) {
        running = false;
        if ( navMeshAgent != null ) {
            navMeshAgent.enabled = false;
        }
        if ( blindage != null ) {
            blindage.onItemEvent -= OnBlindageEvent;
            // Frees the cover for others.
            blindage.OnLeave( this );
        }
        for ( int i = 0; i < skills.Count; i++ ) {
            skills[i].Stop();
        }
        yield return null;
    }
    #endregion

    #region IShirker
    public virtual void OnLeave( IBlindage blindage ) {
        aimTrans = null;
    }

    // Faces the way it runs.
    public virtual void OnGoto( IBlindage blindage ) {
        // Flattens the cover's position to the combatant's height; when it is closer than 0.01,
        // LookAt is skipped.
        Vector3 to = ( (AbsBlindage)blindage ).transform.position;
        to.y = selfTransform.position.y;
        if ( Vector3.Distance( to, selfTransform.position ) > 0.01f ) {
            selfTransform.LookAt( to );
        }
    }

    public virtual IEnumerator OnPreArrive( IBlindage blindage ) {
        selfTransform.rotation = TargetRotation( (AbsBlindage)blindage );
        yield return null;
    }

    /// <summary>
    /// Every arrival ends in Crouch.
    /// </summary>
    public virtual void OnArrive( IBlindage blindage ) {
        ChangeState( CombatantStateType.Crouch );
    }

    /// <summary>
    /// By default the combatant faces the same way as the cover.
    /// </summary>
    public virtual Quaternion TargetRotation( AbsBlindage targetBlindage ) {
        return targetBlindage.transform.rotation;
    }

    // A destroyed cover sends its shirker to a neighbour cover, or any free one.
    public void OnBlindageEvent( AbsItemController<BlindageStateType> item, BlindageStateType state ) {
        if ( state != BlindageStateType.Die || item != blindage ) {
            return;
        }
        AbsBlindage dead = blindage;
        dead.onItemEvent -= OnBlindageEvent;
        blindage = null;
        // Tries nextBlindage first, then lastBlindage; if that one is missing or taken, it asks
        // the BlindageManager for any available cover.
        AbsBlindage next = dead.nextBlindage != null ? dead.nextBlindage : dead.lastBlindage;
        if ( next == null || !next.IsAvailable ) {
            next = SingletonScript<BlindageManager>.Instance.RandomAvailbleBlindage( gameObject );
        }
        // A dead combatant stays where it is.
        if ( next != null && CurrentEnum != CombatantStateType.Die ) {
            ChangeState( CombatantStateType.Goto, next );
        }
    }
    #endregion

    #region IWeaponHolder
    public virtual void Recoil( IWeapon weapon ) {
        weapon.LookAt( GetAimPosition() );
    }

    // Shoots along the muzzle.
    public virtual void Damage( IWeapon weapon ) {
        AbsWeapon w = (AbsWeapon)weapon;
        AbsShooterHit hit = null;
        // The hit from the ray, cast from firePosition along its forward axis, goes to
        // GameManager.Attack together with this shooter.
        if ( ShooterHitHelper.Raycast( new Ray( w.firePosition.transform.position, w.firePosition.transform.forward ), out hit ) ) {
            SingletonScript<GameManager>.Instance.Attack( hit.gameObject, gameObject, hit );
        }
    }

    public virtual void Reload( IWeapon weapon ) {
        ChangeState( CombatantStateType.Reload, weapon );
    }

    public virtual bool IsShowTrajectory() {
        return true;
    }

    public virtual bool IsShowFire() {
        return true;
    }

    public virtual bool IsShowDamage() {
        return true;
    }

    public virtual Vector3 GetAimPosition() {
        if ( aimTrans != null ) {
            return aimTrans.position;
        }
        // The fallback is 50 units ahead of the muzzle, or of the body when no weapon is held.
        Transform from = weapon != null ? weapon.firePosition.transform : selfTransform;
        return from.position + from.forward * 50f;
    }

    // Aims at a random body of the target, picking a live enemy first when there is none.
    public void RandomAimPosition() {
        AbsCombatantController target = Target as AbsCombatantController;
        // Picks a new enemy only when there is no target or a combatant target is dead;
        // non-combatant targets are kept.
        if ( Target == null || ( target != null && target.CurrentEnum == CombatantStateType.Die ) ) {
            Target = SingletonScript<GameCommander>.Instance.RandomEnemy( camp );
        }
        aimTrans = Target != null ? Target.RandomBody() : null;
    }
    #endregion

    #region Weapons and skills
    public virtual void ChangeWeapon( IWeapon weapon ) {
        this.weapon = weapon as AbsWeapon;
    }

    public void AddWeapon( AbsWeapon weapon ) {
        if ( weapon != null && !weapons.Contains( weapon ) ) {
            weapon.gameObject.transform.parent = selfTransform;
            // Added weapons are parented to the combatant and deactivated; duplicates and null are
            // ignored.
            weapon.gameObject.SetActiveRecursively( false );
            weapons.Add( weapon );
        }
    }

    public IWeapon CurrentWeapon() {
        return weapon;
    }

    // The held weapon falls from the hand.
    public void Drop() {
        if ( weapon != null ) {
            Vector3 position = weapon.transform.position;
            weapon.transform.parent = null;
            // Keeps x and z and sets y to 0; the weapon field still refers to the dropped weapon.
            weapon.transform.position = new Vector3( position.x, 0f, position.z );
        }
    }

    public virtual bool IsSkillAvailable( int index ) {
        if ( index < 0 || index >= skills.Count || skills[index] == null ) {
            return false;
        }
        // Slots 0, 1 and 2 map to UseSkill1, UseSkill2 and UseSkill3.
        MessageType message = index == 0 ? MessageType.UseSkill1 : index == 1 ? MessageType.UseSkill2 : MessageType.UseSkill3;
        // Slots above 2 have no cooldown check, so index 4 is available whenever its skill is
        // non-null.
        return index > 2 || !messageTickers.IsRunning( message );
    }

    public AbsSkill GetSkill( int index ) {
        return index >= 0 && index < skills.Count ? skills[index] : null;
    }

    /// <summary>
    /// Returns -1 when the skill is not in the list.
    /// </summary>
    public int GetSkillIndex( AbsSkill skill ) {
        return skills.IndexOf( skill );
    }

    public void AddSkill( AbsSkill skill ) {
        // Sets user before adding; the same skill can be added twice.
        if ( skill != null ) {
            skill.user = this;
            skills.Add( skill );
        }
    }

    /// <summary>
    /// Returns the first match in list order, or null when none matches.
    /// </summary>
    public T FindSkill<T>() where T : AbsSkill {
        for ( int i = 0; i < skills.Count; i++ ) {
            if ( skills[i] is T ) {
                return (T)skills[i];
            }
        }
        return null;
    }
    #endregion

    // Back to life at the cover it was placed at: a fresh state history, then Init.
    public virtual void Restart() {
        running = true;
        Target = null;
        aimTrans = null;
        // A fresh input drops the old state history; without an existing tree input, Init is not
        // restarted.
        if ( behaviorTree != null && behaviorTree.input != null ) {
            behaviorTree.input = new ItemInput<CombatantStateType> { itemController = this };
            RestartWithState( CombatantStateType.Init );
        }
        // Only the three skill-message tickers are reset; the Aim and UseSkill1 to UseSkill3
        // tickers keep running.
        messageTickers.ResetTicker( MessageType.UseGrenade );
        messageTickers.ResetTicker( MessageType.UseRpg );
        messageTickers.ResetTicker( MessageType.UseHeal );
    }
}
