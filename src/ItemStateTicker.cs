using System;
using System.Collections;

/// <summary>
/// Ticks one state on the item controller; when the state ends, NextEnum gives the follow-up
/// state to request (default: none).
/// </summary>
public class ItemStateTicker<TEnum> where TEnum : struct, IComparable, IFormattable, IConvertible {
    internal readonly TEnum state;
    protected TEnum nextEnum;

    public ItemStateTicker( TEnum state ) : this( state, default( TEnum ) ) {
    }

    public ItemStateTicker( TEnum state, TEnum nextEnum ) {
        this.state = state;
        this.nextEnum = nextEnum;
    }

    public virtual TEnum NextEnum( ItemInput<TEnum> input ) {
        return nextEnum;
    }
}
