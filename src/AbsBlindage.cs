/*
 * A cover point that soldiers occupy. Awake registers it with the BlindageManager and links its
 * child BaseBlindagePart objects to it, and Die unregisters and destroys it. The shirker callbacks
 * set CurrentShirker and IsAvailable, and OnTick runs the Init and Die coroutines for the item
 * state machine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using Jalrinor.Cs;

/// <summary>
/// 掩体元素
/// </summary>
public abstract partial class AbsBlindage : AbsItemController<BlindageStateType>, IBlindage {
    #region 掩体信息类
    [Serializable]
    public class BlindageInfo {
        public Vector2 idleEulerXRange;
        public Vector2 idleEulerYRange;

        public Vector2 aimEulerXRange;
        public Vector2 aimEulerYRange;

        public Vector2 sniperEulerXRange;
        public Vector2 sniperEulerYRange;

        public AbsSoldierController.AnimType animType;
    }
    #endregion

    #region Inspctor 参数
    public BlindageInfo blindageInfo;
    public AbsBlindage lastBlindage;
    public AbsBlindage nextBlindage;
    #endregion

    #region 割据互装参数
    /// <summary>
    /// Holds the occupant from OnPreArrive or OnArrive until OnLeave, and is null while the cover
    /// is free.
    /// </summary>
    private IShirker currentShirker;
    /// <summary>
    /// 标记当前掩体是否可用
    /// </summary>
    public virtual bool IsAvailable { get; set; }
    #endregion

    public Transform shirkerPosition;

    public override void Awake() {
        base.Awake();
        currentShirker = null;

        IsAvailable = true;
        SingletonScript<BlindageManager>.Instance.Register(this);

        // Each BaseBlindagePart under this object gets its blindage set to this cover; parts added
        // after Awake are not linked.
        var blindageParts = GetComponentsInChildren<BaseBlindagePart>();
        foreach (var t in blindageParts) {
            t.blindage = this;
        }
    }

    public virtual BlindageType BType {
        get;
        set;
    }

    public IShirker CurrentShirker {
        get {
            return this.currentShirker;
        }
        set {
            currentShirker = value;
        }
    }

    public IBlindage LastBlindage {
        get { return this.lastBlindage; }
        // The explicit cast accepts null but throws InvalidCastException for an IBlindage that is
        // not an AbsBlindage.
        set { this.lastBlindage = (AbsBlindage)value; }
    }

    public IBlindage NextBlindage {
        get { return this.nextBlindage; }
        set { this.nextBlindage = (AbsBlindage)value; }
    }

    public virtual void OnLeave(IShirker shriker) {
        this.currentShirker = null;
        IsAvailable = true;
    }

    /// <summary>
    /// Does nothing, so a shirker on its way does not reserve the cover; the cover is claimed only
    /// from OnPreArrive on.
    /// </summary>
    public virtual void OnGoto(IShirker shriker) {

    }

    public virtual void OnPreArrive(IShirker shriker) {
        this.currentShirker = shriker;
        IsAvailable = false;
    }

    public virtual void OnArrive(IShirker shriker) {
        this.currentShirker = shriker;
        IsAvailable = false;
    }

    public virtual void Destroy(BlindageType blindageType) {
    }


    #region AbsItemController
    public virtual IEnumerator Die(params object[] messageParams) {      
        SingletonScript<BlindageManager>.Instance.Unregister(this);
        // Because the argument is a GameObject, this call resolves to Unity's Object.Destroy and
        // not to the virtual Destroy(BlindageType) above.
        Destroy(this.gameObject);

        yield return null;
    }

    public override IEnumerator OnTick(BlindageStateType stateType, ItemInput<BlindageStateType> input) {
        IEnumerator coroutine = null;

        switch (stateType) {
            case BlindageStateType.Init: {
                    coroutine = Init();
                    break;
                }
            case BlindageStateType.Die: {
                    coroutine = Die();
                    break;
                }
        }

        // Only Init and Die produce a coroutine; for every other state no event is raised and the
        // tick just yields once.
        if (coroutine != null) {
            if (onItemEvent != null) {
                onItemEvent(this, stateType);
            }

            // Stepping the inner coroutine by hand passes each of its yields on to whoever runs
            // OnTick, after onItemEvent has been raised.
            while (coroutine.MoveNext()) {
                yield return coroutine.Current;
            }
        } else {
            yield return null;
        }
    }
    #endregion
}
