/*
 * A generic state controller that forwards state coroutines, messages and value reads and writes
 * to an inner controller of the same enum type. With no inner item the coroutines yield one frame,
 * messages and Set are dropped and Get returns default. Target and GetWithParams are not
 * forwarded, so they use this wrapper's own target and store.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;
using System;
using System.Runtime.InteropServices;

public class WrapperItemController<TEnum> : AbsItemController<TEnum> where TEnum : struct, IComparable, IFormattable, IConvertible
{


    public AbsItemController<TEnum> item;

    public override IEnumerator OnTick(TEnum stateType, ItemInput<TEnum> input)
    {
        if (item != null)
        {
            // Steps the inner coroutine inside this one so the caller sees each of its yields.
            IEnumerator iter = item.OnTick(stateType, input);
            while (iter.MoveNext())
                yield return iter.Current;
        }
        else
        {
            yield return null;
        }
    }
    public override IEnumerator OnTransition(TEnum stateType, ItemInput<TEnum> input)
    {
        if (item != null)
        {
            IEnumerator iter = item.OnTransition(stateType, input);
            while (iter.MoveNext())
                yield return iter.Current;
        }
        else
        {
            yield return null;
        }
    }

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        if (item != null)
        {
            // The same switch object is passed on, so the inner item's result comes back through
            // the wrapper's typed Handle.
            item.Handle(source, switchMessage, messages);
        }
    }

    public override void Set<T>(string key, T value, [Optional] T oldValue, AbsOperator valueOperator = null)
    {
        if (item != null)
        {
            // The value goes to the inner item's store, never to this wrapper's own.
            item.Set(key, value, oldValue, valueOperator);
        }
    }
    public override T Get<T>(string key)
    {
        if (item != null)
        {
            return item.Get<T>(key);
        }
        else
        {
            return default(T);
        }
    }
}
