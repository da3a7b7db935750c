/*
 * Base for items driven by a behavior tree component on the same GameObject, with states named by
 * an enum type. The state properties read from and write to the tree's input, and ChangeState only
 * queues the next state and its messages for the tree to pick up. RestartWithState and
 * InterruptState instead stop the tree, queue the state, clear the tree's current node and
 * coroutines, and start it again. OnTick and OnTransition are per-state coroutine hooks that yield
 * one frame unless overridden.
 */
using UnityEngine;
using System.Collections;
using System;
using Jalrinor.Times;
using Jalrinor.Shooter.Messages;
using Jalrinor.Excel;

public abstract class AbsItemController<TEnum> : AbsItem where TEnum : struct, IComparable, IFormattable, IConvertible
{
    public delegate void OnItemEvent<T1>(AbsItemController<T1> item, T1 itemStateType)
        where T1 : struct, IComparable, IFormattable, IConvertible;
    /// <summary>
    /// Turns true only once Start has run.
    /// </summary>
    public bool started = false;
    public KeyTickers<MessageType> messageTickers;

    public AbsItemBehaviorTree<TEnum> behaviorTree;

    public OnItemEvent<TEnum> onItemEvent;

    /// <summary>
    /// These properties do not check behaviorTree, so they need the component to be present.
    /// </summary>
    public virtual TEnum LastEnum
    {
        get { return this.behaviorTree.input.LastEnum; }
    }

    public virtual TEnum TempLastEnum
    {
        get { return this.behaviorTree.input.TempLastEnum; }
    }

    public virtual TEnum CurrentEnum
    {
        get { return this.behaviorTree.input.CurrentEnum; }
    }
    public virtual TEnum RunningEnum
    {
        get { return this.behaviorTree.input.RunningEnum; }
    }
    public virtual TEnum NextEnum
    {
        set { this.behaviorTree.input.NextEnum = value; }
        get { return this.behaviorTree.input.NextEnum; }
    }

    public override void Awake()
    {
        base.Awake();
        // May be null if the GameObject has no such component; the state-changing methods below
        // then do nothing.
        this.behaviorTree = this.GetComponent<AbsItemBehaviorTree<TEnum>>();
        this.messageTickers = new KeyTickers<MessageType>();
        // Registers a one-second ticker keyed by Aimed; subclasses add their own tickers later.
        this.messageTickers.AddTicker(MessageType.Aimed, 1f);
    }

    public virtual void Start()
    {
        this.started = true;
    }

    public virtual void ChangeState(TEnum itemStateType, params object[] messages)
    {
        // Without a tree or its input the call is silently a no-op.
        if (this.behaviorTree != null && this.behaviorTree.input != null)
        {
            this.behaviorTree.input.NextEnum = itemStateType;
            this.behaviorTree.input.messages = messages;
        }
    }

    public virtual void RestartWithState(TEnum itemStateType, params object[] messages)
    {
        if (this.behaviorTree != null && this.behaviorTree.input != null)
        {
            this.behaviorTree.StopBt();
            this.behaviorTree.input.NextEnum = itemStateType;
            this.behaviorTree.input.messages = messages;

            // Clearing the node and coroutines makes StartBt begin from the queued state rather
            // than resume the old one.
            this.behaviorTree.currentNode = null;
            this.behaviorTree.currentTickCoroutine = null;
            this.behaviorTree.currentTransitionCoroutine = null;

            this.behaviorTree.StartBt();
        }
    }

    public virtual void InterruptState(TEnum itemStateType, params object[] messages)
    {
        if (this.behaviorTree != null && this.behaviorTree.input != null)
        {

            this.behaviorTree.StopBt();
            this.behaviorTree.input.NextEnum = itemStateType;
            this.behaviorTree.input.messages = messages;

            // Unlike RestartWithState, the current transition coroutine reference is left in place
            // here.
            this.behaviorTree.currentNode = null;
            this.behaviorTree.currentTickCoroutine = null;

            this.behaviorTree.StartBt();
        }
    }


    public virtual IEnumerator OnTick(TEnum stateType, ItemInput<TEnum> input)
    {
        yield return null;
    }

    public virtual IEnumerator OnTransition(TEnum stateType, ItemInput<TEnum> input)
    {
        yield return null;
    }




}
