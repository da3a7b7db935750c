/*
 * A combatant-state controller that forwards target, state coroutines, messages and value reads
 * and writes to an inner combatant item. With no inner item the coroutines yield one frame,
 * messages and Set are dropped and Get returns default. The Target property has no such check and
 * needs item to be set.
 */
using UnityEngine;
using System.Collections;
using Jalrinor.Cs;
using System.Runtime.InteropServices;
using Jalrinor.Excel;
using Jalrinor.Shooter.Messages;

public class WrapperCombatantController : AbsItemController<CombatantStateType>
{

    public AbsCombatantController item;

    public override AbsItem Target
    {
        get
        {
            return item.Target;
        }
        set
        {
            item.Target = value;
        }
    }

    public override IEnumerator OnTick(CombatantStateType stateType, ItemInput<CombatantStateType> input)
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
    public override IEnumerator OnTransition(CombatantStateType stateType, ItemInput<CombatantStateType> input)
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
            // The same switch object is passed on, so the result the inner item sets is what the
            // wrapper's typed Handle returns.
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
    public override T GetWithParams<T>(string key, params object[] objects)
    {
        if (item != null)
        {
            // Forwards the extra objects too, unlike the base version.
            return item.GetWithParams<T>(key, objects);
        }
        else
        {
            return default(T);
        }
    }
}
