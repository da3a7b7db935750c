/*
 * Base component for game items that carry a camp, a list of body transforms and a typed key-value
 * store. Messages come in through Handle: the typed overload builds a SwitchMessage from the
 * message type, passes it to the overridable Handle hook and returns whatever result the hook left
 * in it. Values are read through Get and written through Set, which first calls OnValueDictChange
 * so a subclass can adjust the value by ref before it is stored.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using System;
using System.Collections.Generic;
using Jalrinor.Cs;
using System.Runtime.InteropServices;

public abstract class AbsItem : MonoBehaviour, IMessageHandler
{
    public Camp camp;
    public CampCommander commander;
    public Transform selfTransform;
    public List<Transform> bodies;
    protected ValueDict valueDict = new ValueDict();

    public virtual AbsItem Target
    {
        set;
        get;
    }

    public virtual void Awake()
    {
        // The item itself is the only body until a subclass adds more, so RandomBody returns
        // selfTransform by default.
        this.selfTransform = this.transform;
        this.bodies = new List<Transform>();
        this.bodies.Add(this.selfTransform);
    }

    public virtual T Handle<T>(IMessageHandler source, MessageType messageType, params object[] messages)
    {
        SwitchMessage<MessageType, T> switchMessage = ShooterMessageHelper.OnMessage<T>(messageType, messages);
        Handle(source, switchMessage, messages);
        return switchMessage.result;
    }

    public virtual void Handle(IMessageHandler source, MessageType messageType, params object[] messages)
    {
        // Reuses the typed path with int as the result type and discards the result.
        Handle<int>(source, messageType, messages);
    }

    public virtual void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
    }

    public Transform RandomBody()
    {
        if (this.bodies != null && this.bodies.Count > 0)
        {
            // The upper bound is just under Count, so truncation yields every index from 0 to
            // Count-1, e.g. Count 3 gives a float in [0, 2.99) and indexes 0, 1 or 2.
            return this.bodies[(int)UnityEngine.Random.Range(0, this.bodies.Count - 0.01f)];
        }
        else
        {
            return null;
        }
    }


    public virtual T Get<T>(string key)
    {
        return this.valueDict.Get<T>(key);
    }

    public virtual T GetWithParams<T>(string key, params object[] objects)
    {
        // The extra objects are ignored here, so this reads the same value as Get unless a
        // subclass overrides it.
        return this.valueDict.Get<T>(key);
    }

    public virtual void Set<T>(string key, T value, [Optional] T oldValue, AbsOperator valueOperator = null)
    {
        // The value is passed by ref, so whatever the hook leaves in it is what gets stored.
        this.OnValueDictChange(key, ref value, oldValue, valueOperator);
        this.valueDict.Set(key, value);
    }

    public virtual void OnValueDictChange<T>(string key, ref T value, [Optional] T oldValue, AbsOperator valueOperator = null)
    {

    }
}
