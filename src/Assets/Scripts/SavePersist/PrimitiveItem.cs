/*
 * A serializable record of an item's ID and type plus named int, bool, string and float values.
 * Each value type keeps parallel key and value lists, so a key's position in one list is its
 * value's position in the other. The indexer reads by searching the four key lists in a fixed
 * order. It writes either in place or by appending to the lists that match the value's runtime
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public struct PrimitiveItem
{
    public string ItemID;
    public Type ItemType;

    public bool IsOptimizedSave;
    
    [SerializeField] private List<string> integersKeys;
    [SerializeField] private List<string> boolsKeys;
    [SerializeField] private List<string> stringsKeys;
    [SerializeField] private List<string> floatsKeys;

    [SerializeField] private List<int> integers;
    [SerializeField] private List<bool> bools;
    [SerializeField] private List<string> strings;
    [SerializeField] private List<float> floats;


    /// <summary>
    /// The lists are created here; in a default value of this struct they are null, and the indexer
    /// would throw on them.
    /// </summary>
    public PrimitiveItem(string itemID, Type itemType)
    {
        this.ItemID = itemID;
        this.ItemType = itemType;

        this.IsOptimizedSave = false;

        this.integersKeys = new List<string>();
        this.boolsKeys = new List<string>();
        this.stringsKeys = new List<string>();
        this.floatsKeys = new List<string>();

        this.integers = new List<int>();
        this.bools = new List<bool>();
        this.strings = new List<string>();
        this.floats = new List<float>();
    }


    public object this[string key] {
        get {
            int index;
            // Lists are checked in the order int, bool, string, float, and the first match is
            // returned boxed; a key found nowhere yields null.
            if ((index = integersKeys.IndexOf(key)) != -1) return integers[index];
            if ((index = boolsKeys.IndexOf(key)) != -1) return bools[index];
            if ((index = stringsKeys.IndexOf(key)) != -1) return strings[index];
            if ((index = floatsKeys.IndexOf(key)) != -1) return floats[index];
            return null;
        }
        set {
            // An existing key keeps its type and the value is cast to it. Writing a float to an
            // int key, for example, throws InvalidCastException.
            if (integersKeys.Contains(key)) integers[integersKeys.IndexOf(key)] = (int)value;
            else if (boolsKeys.Contains(key)) bools[boolsKeys.IndexOf(key)] = (bool)value;
            else if (stringsKeys.Contains(key)) strings[stringsKeys.IndexOf(key)] = (string)value;
            else if (floatsKeys.Contains(key)) floats[floatsKeys.IndexOf(key)] = (float)value;
            else AddData(key, value);
        }
    }


    private void AddData(string key, object value)
    {
        if (value is int valueInt) {
            integersKeys.Add(key);
            integers.Add(valueInt);
            return;
        }
        
        if (value is string valueString) {
            stringsKeys.Add(key);
            strings.Add(valueString);
            return;
        }
        
        if (value is bool valueBool) {
            boolsKeys.Add(key);
            bools.Add(valueBool);
            return;
        }     
        
        if (value is float valueFloat) {
            floatsKeys.Add(key);
            floats.Add(valueFloat);
            return;
        }

        // For a null value, the GetType call in the message throws NullReferenceException before
        // this exception is built.
        throw new System.Exception($"Not supported data type for ItemPrimitive data: {value.GetType().Name}");
    }
}
