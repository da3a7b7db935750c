/*
 * Operators that change one numeric value of an AbsItem through its Get and Set. Each Operate
 * reads the current value under key, computes a new one from a flat amount or a percent, and
 * writes it back with Set, passing the old value and the operator itself so the item's
 * OnValueDictChange can see what caused the change. Value operators take the percent of the key's
 * own value, while ref operators take it of a second value read under refKey. The int forms
 * compute the percent share in float and truncate it toward zero. DbInfo is a serializable
 * key-value row whose equality depends on key alone.
 */
using System;
using Jalrinor.Excel;
using Jalrinor.Shooter.Skills;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

public abstract class AbsOperator
{
    /// <summary>
    /// Extra data carried along with the operator, e.g. the source item.
    /// </summary>
    public object[] messages;

    public abstract void Operate(AbsItem item);
}

public abstract class AbsValueOperator<TValue> : AbsOperator
{
    public string key;
    public TValue value;
    public ValueType valueType;

    /// <summary>
    /// Chains to the full constructor with null messages.
    /// </summary>
    public AbsValueOperator(string key, TValue value, ValueType valueType)
        : this(key, value, valueType, null)
    {
    }

    public AbsValueOperator(string key, TValue value, ValueType valueType, object[] messages)
    {
        this.key = key;
        this.value = value;
        this.valueType = valueType;
        this.messages = messages;
    }
}

public abstract class AbsRefValueOperator<TRef, TValue> : AbsOperator
{
    public string key;
    public string refKey;
    public TRef refValue;
    public ValueType refValueType;

    public AbsRefValueOperator(string key, string refKey, TRef refValue, ValueType refValueType)
        : this(key, refKey, refValue, refValueType, null)
    {
    }

    public AbsRefValueOperator(string key, string refKey, TRef refValue, ValueType refValueType, object[] messages)
    {
        this.key = key;
        this.refKey = refKey;
        this.refValue = refValue;
        this.refValueType = refValueType;
        this.messages = messages;
    }
}

public class IntOperator : AbsValueOperator<int>
{
    public IntOperator(string key, int value, ValueType valueType)
        : base(key, value, valueType, null)
    {
    }

    public IntOperator(string key, int value, ValueType valueType, object[] messages)
        : base(key, value, valueType, messages)
    {
    }

    public override void Operate(AbsItem item)
    {
        if (item != null)
        {
            var from = item.Get<int>(this.key);
            // A value type other than Value or Percent leaves the item unchanged.
            switch (this.valueType)
            {
                case ValueType.Value:
                    item.Set(this.key, from + this.value, from, this);
                    break;
                case ValueType.Percent:
                    // E.g. from 50 and value -30 give 50 * -30 / 100 = -15, so 35 is stored.
                    var ov = (int)(from * this.value / 100f);
                    item.Set(this.key, from + ov, from, this);
                    break;
            }
        }
    }
}

public class FloatOperator : AbsValueOperator<float>
{
    public FloatOperator(string key, float value, ValueType valueType)
        : base(key, value, valueType, null)
    {
    }

    public FloatOperator(string key, float value, ValueType valueType, object[] messages)
        : base(key, value, valueType, messages)
    {
    }

    public override void Operate(AbsItem item)
    {
        if (item != null)
        {
            var from = item.Get<float>(this.key);
            switch (this.valueType)
            {
                case ValueType.Value:
                    item.Set(this.key, from + this.value, from, this);
                    break;
                case ValueType.Percent:
                    // The float form keeps the fraction, e.g. 10 and 15 percent add 1.5.
                    var ov = from * this.value / 100;
                    item.Set(this.key, from + ov, from, this);
                    break;
            }
        }
    }
}

public class IntRefOperator : AbsRefValueOperator<int, int>
{
    public IntRefOperator(string key, string refKey, int refValue, ValueType refValueType)
        : base(key, refKey, refValue, refValueType, null)
    {
    }

    public IntRefOperator(string key, string refKey, int refValue, ValueType refValueType, object[] messages)
        : base(key, refKey, refValue, refValueType, messages)
    {
    }

    public override void Operate(AbsItem item)
    {
        if (item != null)
        {
            var from = item.Get<int>(this.key);
            switch (this.refValueType)
            {
                // In Value mode refKey is never read and refValue is added as a flat amount.
                case ValueType.Value:
                    item.Set(this.key, from + this.refValue, from, this);
                    break;
                case ValueType.Percent:
                    var refFrom = item.Get<int>(this.refKey);
                    // The share is of the ref value, not of the value being changed, e.g. refFrom
                    // 40 and refValue -100 give -40 added to from.
                    var ov = (int)(refFrom * this.refValue / 100f);
                    item.Set(this.key, from + ov, from, this);
                    break;
            }
        }
    }
}

public class FloatRefOperator : AbsRefValueOperator<float, float>
{
    public FloatRefOperator(string key, string refKey, float refValue, ValueType refValueType)
        : base(key, refKey, refValue, refValueType, null)
    {
    }

    public FloatRefOperator(string key, string refKey, float refValue, ValueType refValueType, object[] messages)
        : base(key, refKey, refValue, refValueType, messages)
    {
    }


    public override void Operate(AbsItem item)
    {
        if (item != null)
        {
            var from = item.Get<float>(this.key);
            switch (this.refValueType)
            {
                case ValueType.Value:
                    item.Set(this.key, from + this.refValue, from, this);
                    break;
                case ValueType.Percent:
                    var refFrom = item.Get<float>(this.refKey);
                    // Same as the int form without truncation, e.g. refFrom 2.5 at 50 percent adds
                    // 1.25.
                    var ov = refFrom * this.refValue / 100;
                    item.Set(this.key, from + ov, from, this);
                    break;
            }
        }
    }
}

namespace Jalrinor.Excel
{
    [Serializable]
    public class DbInfo
    {
        /// <summary>
        /// Marks key as the primary key column for the ORM.
        /// </summary>
        [ColumnAttribute(IsPrimaryKey = true)]
        public string key;
        public string value;

        public override bool Equals(object obj)
        {
            if (obj != null && obj is DbInfo)
            {
                // Two rows are equal when their keys are equal, whatever their values.
                return this.key.Equals(((DbInfo)obj).key);
            }
            else
            {
                return false;
            }
        }
    }
}
