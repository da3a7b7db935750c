/*
 * Carries a state machine's per-tick data between evaluators and tickers: the current, running,
 * last, temporary-last and next state values, the owning controller, and free-form tags and
 * messages arrays.
 */
using System;

public class ItemInput<TEnum> where TEnum : struct, IComparable, IFormattable, IConvertible {
    protected TEnum currentEnum;
    protected TEnum runningEnum;
    protected TEnum lastEnum;
    protected TEnum tempLastEnum;
    protected TEnum nextEnum = default(TEnum);
    public AbsItemController<TEnum> itemController;
    public object[] tags;
    public object[] messages;
    
    public virtual TEnum CurrentEnum {
        get { return currentEnum; }
        set { currentEnum = value; }
    }

    public virtual TEnum RunningEnum {
        get { return runningEnum; }
        set { runningEnum = value; }
    }

    public virtual TEnum LastEnum {
        get { return lastEnum; }
        set { lastEnum = value; }
    }

    public virtual TEnum TempLastEnum {
        get { return tempLastEnum; }
        set { tempLastEnum = value; }
    }

    public virtual TEnum NextEnum {
        get { return nextEnum; }
        set { nextEnum = value; }
    }

    /// <summary>
    /// Clears only RunningEnum, setting it to the enum's zero value; the other state fields keep
    /// their values.
    /// </summary>
    public virtual void Done() {
        RunningEnum = default(TEnum);
    }
}
