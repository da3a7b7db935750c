/*
 * A string-keyed store split by value type, where each type T gets its own plain dictionary plus
 * optional getter and setter callbacks. Get asks a registered getter first and falls back to the
 * stored value; Set calls a registered setter first and otherwise stores the value. The per-type
 * dictionaries are created lazily in three Hashtables keyed by Type, so the same key read as int
 * and as float holds two separate values. The constants name keys such as POWER and CURRENT_HP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ValueDict
{
    /// <summary>
    /// Each Hashtable maps a Type to a dictionary whose value type matches it.
    /// </summary>
    private Hashtable dicts = new Hashtable();
    private Hashtable getDicts = new Hashtable();
    private Hashtable setDicts = new Hashtable();

    public const string SCALE_ATK = "SCALE_ATK";
    public const string SCALE_HP = "SCALE_HP";
    public const string ATK = "ATK";
    public const string HP = "HP";
    public const string CURRENT_HP = "CURRENT_HP";
    public const string POWER = "POWER";
    public const string TARGET_POWER = "TARGET_POWER";
    public const string IS_CRI = "IS_CRI";

    public void Set<T>(string key, T value)
    {
        Dictionary<string, Action<T>> setDict = this.GetSetDict<T>();
        if (setDict.ContainsKey(key))
        {
            // A registered setter takes the value instead of the plain dictionary, so nothing is
            // stored there.
            setDict[key](value);
        }
        else
        {
            Dictionary<string, T> dict = this.GetDict<T>();
            dict[key] = value;
        }
    }

    public T Get<T>(string key)
    {
        try
        {
            Dictionary<string, Func<T>> getDict = this.GetGetDict<T>();
            if (getDict.ContainsKey(key))
            {
                // A registered getter wins over any stored value for the same key and type.
                return getDict[key]();
            }
            else
            {
                Dictionary<string, T> dict = this.GetDict<T>();
                // A missing key throws here and is caught below, so Get returns default(T);
                // exceptions from getters are swallowed the same way.
                return dict[key];
            }
        }
        catch (Exception)
        {

        }
        return default(T);
    }

    public void Register<T>(string key, Func<T> getMethod, Action<T> setMethod)
    {
        Dictionary<string, Func<T>> getDict = this.GetGetDict<T>();
        Dictionary<string, Action<T>> setDict = this.GetSetDict<T>();
        getDict[key] = getMethod;
        setDict[key] = setMethod;
    }

    /// <summary>
    /// Registers only a getter: a later Set still writes the plain dictionary, but Get keeps
    /// returning the getter's value.
    /// </summary>
    public void Register<T>(string key, Func<T> getMethod)
    {
        Dictionary<string, Func<T>> getDict = this.GetGetDict<T>();
        getDict[key] = getMethod;
    }

    public Dictionary<string, T> GetDict<T>()
    {
        var type = typeof(T);
        if (this.dicts.ContainsKey(type))
        {
            // The entry under typeof(T) always holds the matching dictionary type, so this cast
            // succeeds.
            return this.dicts[type] as Dictionary<string, T>;
        }
        else
        {
            Dictionary<string, T> dict = new Dictionary<string, T>();
            this.dicts[type] = dict;
            return dict;
        }
    }

    public Dictionary<string, Func<T>> GetGetDict<T>()
    {
        var type = typeof(T);
        if (this.getDicts.ContainsKey(type))
        {
            return this.getDicts[type] as Dictionary<string, Func<T>>;
        }
        else
        {
            Dictionary<string, Func<T>> getDict = new Dictionary<string, Func<T>>();
            this.getDicts[type] = getDict;
            return getDict;
        }
    }

    public Dictionary<string, Action<T>> GetSetDict<T>()
    {
        var type = typeof(T);
        if (this.setDicts.ContainsKey(type))
        {
            return this.setDicts[type] as Dictionary<string, Action<T>>;
        }
        else
        {
            Dictionary<string, Action<T>> setDict = new Dictionary<string, Action<T>>();
            this.setDicts[type] = setDict;
            return setDict;
        }
    }
}
