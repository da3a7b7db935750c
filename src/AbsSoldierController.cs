/*
 * Drives a soldier's cover-shooting animations as coroutines, one for each combatant state. A set
 * of static AnimInfo templates holds the clip names for each cover pose. When the soldier reaches
 * a cover, OnPreArrive copies one template into the leftInfo or rightInfo slot, and SetAnimInfo
 * makes that slot current and reparents the weapon to its hand bone. The state coroutines read
 * clip names only from currentAnimInfo, so switching cover changes every later animation. Awake
 * runs first: it gathers bone transforms, makes sure a behaviour tree exists, creates a hidden RPG
 * weapon and sets the starting left-crouch pose.
 */
using UnityEngine;
using System.Collections;
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Tasks;
using Jalrinor.Effect;

public abstract class AbsSoldierController : AbsCombatantController
{
    /// <summary>
    /// Same text as the prefix that Awake matches when it collects bone transforms into bodies.
    /// </summary>
    public const string BIP001 = "Bip001";

    /// <summary>
    /// Cover pose of a blindage, read from blindageInfo.animType. It picks the AnimInfo template in
    /// CopyAnim and the yaw offset in TargetRotation.
    /// </summary>
    public enum AnimType
    {
        Crouch,
        Stand,
        LeftCrouch,
        RightCrouch,
        LeftStand,
        RightStand
    }

    [Serializable]
    public class AnimInfo
    {
        public string shootAnim;
        public string showAnim;
        public string hideAnim;
        public string showChangeAnim;
        public string hideChangeAnim;
        public string[] changeLegAnims;
        public string recoilAnim;
        public string reloadAnim;
        public string throwAnim;
        public string rpgAnim;
        public Transform handTrans;
        public Transform throwHandTrans;
        public Transform cameraTrans;
        public Vector3 rotateOffset = Vector3.zero;

        public AnimInfo()
        {
        }

        /// <summary>
        /// Copies only the clip names and rotateOffset. handTrans, throwHandTrans and cameraTrans
        /// keep their own values, so each soldier keeps its bone references when switching poses.
        /// changeLegAnims is an array, so this copies a reference to the template's array, and the
        /// template and the slot share the same array.
        /// </summary>
        public void CopyAnim(AnimInfo animInfo)
        {
            this.shootAnim = animInfo.shootAnim;
            this.showAnim = animInfo.showAnim;
            this.hideAnim = animInfo.hideAnim;
            this.showChangeAnim = animInfo.showChangeAnim;
            this.hideChangeAnim = animInfo.hideChangeAnim;
            this.changeLegAnims = animInfo.changeLegAnims;
            this.recoilAnim = animInfo.recoilAnim;
            this.reloadAnim = animInfo.reloadAnim;
            this.throwAnim = animInfo.throwAnim;
            this.rpgAnim = animInfo.rpgAnim;
            this.rotateOffset = animInfo.rotateOffset;
        }

        /// <summary>
        /// Chooses one of the six static templates by pose and copies it. The AbsSoldierController
        /// argument is not read here.
        /// </summary>
        public void CopyAnim(AnimType animType, AbsSoldierController asc)
        {
            switch(animType) {
                case AnimType.Stand:
                    CopyAnim(sStandAnimInfo);
                    break;
                case AnimType.Crouch:
                    CopyAnim(sCrouchAnimInfo);
                    break;
                case AnimType.LeftCrouch:
                    CopyAnim(sLeftCrouchAnimInfo);
                    break;
                case AnimType.RightCrouch:
                    CopyAnim(sRightCrouchAnimInfo);
                    break;
                case AnimType.LeftStand:
                    CopyAnim(sLeftStandAnimInfo);
                    break;
                case AnimType.RightStand:
                    CopyAnim(sRightStandAnimInfo);
                    break;
            }
        }
    }



    /// <summary>
    /// The slot that every state coroutine reads clip names from. It is set only through
    /// SetAnimInfo and always points at either leftInfo or rightInfo.
    /// </summary>
    public AnimInfo currentAnimInfo;

    public AnimInfo leftInfo;

    public AnimInfo rightInfo;

    /// <summary>
    /// Idle clips picked at random by IdleC.
    /// </summary>
    public static string[] idleAnims = new string[]
    {
        "idle_01",
        "idle_02",
        "idle_03"
    };

    /// <summary>
    /// Clips picked at random by StandC.
    /// </summary>
    public static string[] standAnims = new string[]
    {
        "stand_left",
        "stand_right"
    };

    /// <summary>
    /// Static templates shared by every soldier, one for each cover pose. Editing one at runtime
    /// changes every soldier that copies it later. Arrays already copied still point at the same
    /// changeLegAnims arrays. rotateOffset holds the yaw for the pose, for example -90 for left
    /// crouch and 90 for right crouch.
    /// </summary>
    public static AnimInfo sCrouchAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "crouch_front",
        changeLegAnims = new string[]
        {
            "changeleg_right",
            "changeleg_right02",
            "changeleg_right03"
        },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0.0f, 90.0f, 0.0f)
    };

    public static AnimInfo sStandAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "crouch_front",
        changeLegAnims = new string[]
        {
            "crouch_front",
            
        },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "stand_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "stand_reload_left",
        throwAnim = "stand_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0,0,0)
    };

    public static AnimInfo sLeftCrouchAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_left",
        showAnim = "crouch2stand_left",
        hideAnim = "crouch_front_left",
        changeLegAnims = new string[]
        {
            "changeleg_left",
            "changeleg_left02",
            "changeleg_left03"
        },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0.0f, -90.0f, 0.0f)
    };
    public static AnimInfo sRightCrouchAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_right",
        showAnim = "crouch2stand_right",
        hideAnim = "crouch_front_right",
        changeLegAnims = new string[]
        {
            "changeleg_right",
            "changeleg_right02",
            "changeleg_right03"
        },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "crouch_reload_right",
        throwAnim = "crouch_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0,90,0)
    };
    public static AnimInfo sLeftCrouchAnimInfoAI = new AnimInfo() {
        shootAnim = "stand_shoot_left",
        showAnim = "crouch2stand_left",
        hideAnim = "crouch_right",
        changeLegAnims = new string[]
        {
            "changeleg_left",
            "changeleg_left02",
            "changeleg_left03"
        },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "crouch_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "crouch_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0.0f, -90.0f, 0.0f)
    };
    public static AnimInfo sRightCrouchAnimInfoAI = new AnimInfo() {
        shootAnim = "stand_shoot_right",
        showAnim = "crouch2stand_right",
        hideAnim = "crouch_left",
        changeLegAnims = new string[]
    {
        "changeleg_right",
        "changeleg_right02",
        "changeleg_right03"
    },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "crouch_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "crouch_reload_right",
        throwAnim = "crouch_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0,90,0)
    };
    public static AnimInfo sLeftStandAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_left",
        showAnim = "stand_shoot_left",
        hideAnim = "stand_left",
        changeLegAnims = new string[]
        {
            "stand_left",
        },
        showChangeAnim = "stand_shoot2change_left",
        hideChangeAnim = "stand_change_left",
        recoilAnim = "stand_fire_left",
        reloadAnim = "stand_reload_left",
        throwAnim = "crouch_throw_right",
        rpgAnim = "stand_RPG_left",
        rotateOffset = new Vector3(0.0f, 0, 0.0f)
    };
    public static AnimInfo sRightStandAnimInfo = new AnimInfo() {
        shootAnim = "stand_shoot_right",
        showAnim = "stand_shoot_right",
        hideAnim = "stand_right",
        changeLegAnims = new string[]
        {
            "stand_right",

        },
        showChangeAnim = "stand_shoot2change_right",
        hideChangeAnim = "stand_change_right",
        recoilAnim = "stand_fire_right",
        reloadAnim = "stand_reload_right",
        throwAnim = "stand_throw_left",
        rpgAnim = "stand_RPG_right",
        rotateOffset = new Vector3(0.0f, 0.0f, 0.0f)
    };
    /// <summary>
    /// RPG weapon created for each soldier in Awake and kept inactive until something enables it.
    /// </summary>
    public AbsWeapon rpg;

    public override void Awake()
    {
        base.Awake();
        // Clears bodies first, so the list holds only this object's transforms whose names start
        // with Bip001. GetComponentsInChildren also returns this object's own transform.
        this.bodies.Clear();
        foreach (Transform transform in base.GetComponentsInChildren<Transform>())
        {
            if (transform.name.StartsWith("Bip001"))
            {
                this.bodies.Add(transform);
            }
        }
       
            
        if (this.behaviorTree == null)
        {
            this.behaviorTree = base.gameObject.AddComponent<SoldierBehaviorTree>();
        }

        // Loads the RPG prefab and deactivates it with all of its children right away, so it stays
        // hidden.
        rpg = Jalrinor.Res.ResManager.InstantiateComponent<AbsWeapon>("Prefabs/Skill/WP_RPG_01");
        rpg.gameObject.SetActiveRecursively(false);
        // Runs last, after base.Awake, so that weapon and the info slots are already set up when
        // the starting pose is applied.
        InitAnimInfo();
    }

    public virtual void InitAnimInfo()
    {
        // The soldier starts in left crouch, with the right slot filled in advance for a later
        // right-side cover.
        this.leftInfo.CopyAnim(sLeftCrouchAnimInfo);
        this.rightInfo.CopyAnim(sRightCrouchAnimInfo);
        SetAnimInfo(this.leftInfo);
    }

    public virtual void SetAnimInfo(AnimInfo animInfo)
    {
        // Stores a reference to the slot, not a copy, so later CopyAnim calls into that slot
        // change the current clips directly.
        this.currentAnimInfo = animInfo;
        if (this.weapon != null)
        {
            // Reparents the weapon to the new slot's hand bone and zeroes its local pose, so the
            // gun sits exactly on that bone.
            this.weapon.transform.parent = animInfo.handTrans;
            this.weapon.transform.localPosition = Vector3.zero;
            this.weapon.transform.localEulerAngles = Vector3.zero;
        }
    }

    public override IEnumerator IdleC()
    {
        // Random.Range with float arguments includes its maximum. With 3 clips the range is 0 to
        // 2.99, and the cast to int gives 0, 1 or 2, so the index stays within bounds.
        string animationName = idleAnims[(int)(UnityEngine.Random.Range(0, idleAnims.Length - 0.01f))];
        this.combatantAnimation.CrossFade(animationName, 0.5f);
        yield return null;
    }

    public override IEnumerator StandC()
    {
        string animationName = standAnims[(int)(UnityEngine.Random.Range(0, standAnims.Length - 0.01f))];
        this.combatantAnimation.CrossFade(animationName, 0.5f);
        yield return null;
    }

    public override IEnumerator CrouchC()
    {
        // Steps Hide() by hand and passes each yielded value on, so this coroutine waits on the
        // same instructions that Hide yields.
        IEnumerator coroutine = Hide();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    public override IEnumerator ChangeC()
    {
        // Defaults to Crouch, which is also what happens when the current state is already Change.
        // Idle and Stand both return to Stand. The clip is always the slot's hideChangeAnim.
        var nextState = CombatantStateType.Crouch;
        var animName = currentAnimInfo.hideChangeAnim;
        switch (CurrentEnum)
        {
            case CombatantStateType.Change:
                break;
            case CombatantStateType.Idle:
            case CombatantStateType.Stand:
                nextState = CombatantStateType.Stand;
                break;
            case CombatantStateType.Crouch:
                nextState = CombatantStateType.Crouch;
                break;
        }
        combatantAnimation.CrossFade(animName);
        // Waits for the full clip length before switching state, so the next state's animation
        // does not cut the change animation short.
        yield return new WaitForSeconds(combatantAnimation.animation[animName].length);
        ChangeState(nextState);
    }

    public override IEnumerator AttackC()
    {
        // The shoot-in clip plays only when the soldier enters Attack from another state. Repeated
        // attacks skip the wait and fire at once.
        if (LastEnum != CombatantStateType.Attack)
        {
            string anim = currentAnimInfo.shootAnim;
            this.combatantAnimation.CrossFade(anim);
            yield return new WaitForSeconds(this.combatantAnimation.GetAnim(anim).length);
        }
        if (this.weapon != null)
        {
            this.weapon.Fire(this);
            AbsShooterHit hit = null;
            // The shot is a ray from the weapon's fire point along its forward axis. Damage is
            // sent through GameManager only when the ray hits something, with the target first and
            // this soldier as the attacker.
            Ray ray = new Ray(weapon.firePosition.transform.position, weapon.firePosition.transform.forward);
            if (ShooterHitHelper.Raycast(ray, out hit))
            {
                SingletonScript<GameManager>.Instance.Attack(hit.gameObject, this.gameObject, hit);
            }
        }
        yield return null;
    }

    public override IEnumerator AimC()
    {
        // A new aim point is picked before the shoot clip. The coroutine then lasts as long as
        // that clip.
        RandomAimPosition();
        string anim = currentAnimInfo.shootAnim;
        this.combatantAnimation.CrossFade(anim);
        yield return new WaitForSeconds(this.combatantAnimation.GetAnim(anim).length);
    }

    public override void Recoil(IWeapon weapon)
    {
        base.Recoil(weapon);
        // A fade time of 0 switches to the recoil clip at once, so each shot shows its kick.
        this.combatantAnimation.CrossFade(currentAnimInfo.recoilAnim, 0f);
    }

    public override IEnumerator Init()
    {
        IEnumerator coroutine = base.Init();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    /// <summary>
    /// Stops running and disables the nav mesh agent before the base death steps, so the body stops
    /// moving while it dies.
    /// </summary>
    public override IEnumerator DieC(params object[] messageParams)
    {
        this.running = false;
        this.navMeshAgent.enabled = false;
        // The base coroutine is called with no message parameters. The parameters are used only
        // below to choose whether a death clip is played.
        IEnumerator coroutine = base.DieC();
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        // Three message shapes start a death clip: a combatant with a hit, a grenade, and an RPG.
        // All three use the same clip choice. Any other shape plays no death clip here.
        ShooterMessageHelper.OnType(messageParams)
            .Case<AbsCombatantController, AbsShooterHit>((item, hit)=>{
                this.combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<GrenadeItem>((grenade) => {
                this.combatantAnimation.CrossFade(GetDieAnim());
            })
            .Case<RpgItem>((rpg) =>
            {
                this.combatantAnimation.CrossFade(GetDieAnim());
            });
        // The body stays in the scene for 5 seconds before it is released back to its recycler.
        yield return new WaitForSeconds(5);
        recycleItem.Release();
    }
    /// <summary>
    /// Maps the clip playing at death to a death clip of the matching side and pose. For example,
    /// crouch_reload_right gives special_crouch2dead_right, and walk gives
    /// special_stand2dead_front. Names not listed keep the back fallback.
    /// </summary>
    public virtual string GetDieAnim()
    {
        var anim = "special_stand2dead_back";
        switch (this.combatantAnimation.currentAnim)
        {
            case "crouch_change_left":
            case "crouch_left":
            case "crouch_reload_left":
            case "crouch_shoot_left":
            case "crouch_throw_left":
                anim = "special_crouch2dead_left";
                break;

            case "crouch_change_right":
            case "crouch_right":
            case "crouch_reload_right":
            case "crouch_shoot_right":
            case "crouch_throw_right":
                anim = "special_crouch2dead_right";
                break;

            case "stand_change_left":
            case "stand_left":
            case "stand_reload_left":
            case "stand_RPG_left":
            case "stand_shoot_left":
            case "stand_throw_left":
                anim = "special_stand2dead_left";
                break;
            case "stand_change_right":
            case "stand_right":
            case "stand_reload_right":
            case "stand_RPG_right":
            case "stand_shoot_right":
            case "stand_throw_right":
                anim = "special_stand2dead_right";
                break;

            case "walk":
                anim = "special_stand2dead_front";
                break;

            case "run2crouch_left":
            case "stand_run_left":
            case "stand_run_right":
                anim = "special_run2dead_01";
                break;
            default:
                break;
        }

        // Only the back fallback, from the default, reaches here; it is replaced by one of four
        // back deaths, each with roughly a quarter chance.
        if (!anim.Contains("left") && !anim.Contains("right") && !anim.Contains("front") && !anim.Contains("run"))
        {
            var random = UnityEngine.Random.value;
            // Random.value lies in [0, 1]. For example, 0.6 is not above 0.75 but is above 0.5, so
            // it picks back02.
            if (random > 0.75f)
            {
                anim = "special_stand2dead_back";
            }
            else if (random > 0.5f)
            {
                anim = "special_stand2dead_back02";
            }
            else if (random > 0.25f)
            {
                anim = "special_stand2dead_back03";
            }
            else
            {
                anim = "special_stand2dead_back04";
            }
        }

        
        return anim;
    }
    

    public override IEnumerator ShowC(IBlindage blindage)
    {
        this.combatantAnimation.CrossFade(currentAnimInfo.showAnim);
        yield return null;
    }

    public override IEnumerator HideC(IBlindage blindage)
    {
        // Shows the shoot clip for 0.3 seconds before sinking into the hide clip, so the soldier
        // peeks briefly before ducking.
        this.combatantAnimation.CrossFade(currentAnimInfo.shootAnim);
        yield return new WaitForSeconds(0.3f);
        this.combatantAnimation.CrossFade(currentAnimInfo.hideAnim);
        yield return null;
    }

    public override void OnLeave(IBlindage blindage)
    {
        // Clip names are fixed here and do not depend on the current slot, so they are the same
        // for left and right covers.
        this.combatantAnimation.CrossFade("crouch2run_right");
    }

    public override void OnGoto(IBlindage blindage)
    {
        this.combatantAnimation.CrossFade("stand_run_left", 0.1f);
    }

    public override IEnumerator OnPreArrive(IBlindage blindage)
    {
        // Casts to AbsBlindage to read its blindageInfo, so any other IBlindage implementation
        // fails here. Left poses fill leftInfo, right poses fill rightInfo, and Crouch and Stand
        // also go into leftInfo.
        var b = (AbsBlindage)blindage;
        switch (b.blindageInfo.animType)
        {
            case AnimType.LeftCrouch:
            case AnimType.LeftStand:
                leftInfo.CopyAnim(b.blindageInfo.animType, this);
                SetAnimInfo(leftInfo);
                break;
            case AnimType.RightCrouch:
            case AnimType.RightStand:
                rightInfo.CopyAnim(b.blindageInfo.animType, this);
                SetAnimInfo(rightInfo);
                break;
            default:
                leftInfo.CopyAnim(b.blindageInfo.animType, this);
                SetAnimInfo(leftInfo);
                break;
        }
        // Picks a change-leg clip at random. This uses the same float-range trick as IdleC, so a
        // single-entry array always gives index 0.
        this.combatantAnimation.CrossFade(currentAnimInfo.changeLegAnims[(int)(UnityEngine.Random.Range(0, currentAnimInfo.changeLegAnims.Length - 0.01f))]);
        // Waits for the tuned change-leg time plus 0.2 seconds. For example, a changeLegTime of
        // 1.0 gives 1.2 seconds before the 0.2-second blend into the hide clip.
        yield return new WaitForSeconds(SingletonScript<ShooterGameTricker>.Instance.changeLegTime + 0.2f);
        this.combatantAnimation.CrossFade(currentAnimInfo.hideAnim, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    public override void OnArrive(IBlindage blindage)
    {
        // Arrival puts the soldier into Crouch, whose coroutine runs Hide().
        ChangeState(CombatantStateType.Crouch);
    }

    public override IEnumerator ReloadC(IWeapon weapon)
    {
        WeaponInfo weaponInfo = weapon.GetWeaponInfo();
        // The reload takes weaponInfo.rld seconds. The magazine is refilled only after that wait,
        // so if the coroutine stops early, currentCart keeps its old count.
        float reloadTime = weaponInfo.rld;
        this.combatantAnimation.CrossFade(currentAnimInfo.reloadAnim);
        yield return new WaitForSeconds(reloadTime);
        this.combatantAnimation.CrossFade(currentAnimInfo.shootAnim);
        weaponInfo.currentCart = weaponInfo.cart;
    }

    public override void Handle<T>(IMessageHandler source, Jalrinor.Cs.SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // Adds a case for hits before passing the message to the base handler, so the base class
        // still processes Hitted after this reaction.
        switchMessage
            .Case<AbsItem, AbsShooterHit>(MessageType.Hitted, (item, hit) =>
            {
                // The crosshair hit-feedback task is submitted for every hit, even on a dead
                // soldier.
                Singleton<TaskManager>.Instance.Submit(new UICrossHairHittedTask());
                if (CurrentEnum != CombatantStateType.Die)
                {
                    var anim = "hited_idle_left";
                    // Chooses the flinch clip from the current clip's name. Shoot or fire clips
                    // use a shooting flinch, other clips use an idle flinch, and the side follows
                    // whether the name contains left.
                    if (this.combatantAnimation.currentAnim.Contains("shoot") || this.combatantAnimation.currentAnim.Contains("fire"))
                    {
                        if (this.combatantAnimation.currentAnim.Contains("left"))
                        {
                            anim = "hited_shoot_left";
                        }
                        else
                        {
                            anim = "hited_shoot_right";
                        }
                    }
                    else if (this.combatantAnimation.currentAnim.Contains("left"))
                    {
                        anim = "hited_idle_left";
                    }
                    else
                    {
                        anim = "hited_idle_right";
                    }
                    this.combatantAnimation.CrossFade(anim, 0.1f);
                }
                // Blood is spawned at the hit point and rotated like the object that was hit.
                SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.gameObject.transform.rotation, EffectsManager.EffectType.FX_Bloodshot_01, 0.3f);
            });
        base.Handle(source, switchMessage, messages);
    }

    /// <summary>
    /// Faces the soldier along the blindage's rotation plus a yaw offset for its pose. For example,
    /// a blindage at yaw 30 with LeftCrouch gives 30 - 90 = -60, and RightStand gives 120.
    /// </summary>
    public override Quaternion TargetRotation(AbsBlindage targetBlindage)
    {
        var targetRotation = new Quaternion();
        switch (targetBlindage.blindageInfo.animType)
        {
            case AnimType.Crouch:
            case AnimType.Stand:
                targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0,0, 0));
                break;
            case AnimType.LeftCrouch:
            case AnimType.LeftStand:
                targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0, -90, 0));
                break;
            case AnimType.RightCrouch:
            case AnimType.RightStand:
                targetRotation = Quaternion.Euler(targetBlindage.transform.eulerAngles + new Vector3(0, 90, 0));
                break;
        }
        return targetRotation;
    }

}
