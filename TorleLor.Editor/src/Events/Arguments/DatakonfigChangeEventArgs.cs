/*
 * Event data for a datakonfig change. It extends the list-holding base type with an optional new
 * value and the time of that value.
 */
using System;
using System.Collections.Generic;
using SiMon_Classes;

namespace TorleLor.Editor.Events.Arguments;

public class DatakonfigChangeEventArgs : DatakonfigEventArgs
{ 
    public bool HasUpdateValue { get; }
    public object UpdateValue { get; }
    public DateTime UpdateTime { get; }

    /// <summary>
    /// Without an update value, UpdateValue stays null, UpdateTime stays DateTime.MinValue and
    /// HasUpdateValue is false, so check the flag before reading either field.
    /// </summary>
    public DatakonfigChangeEventArgs(clsDataKonfig dk) : base(dk)
    {
        HasUpdateValue = false;
    }
    
    public DatakonfigChangeEventArgs(List<clsDataKonfig> dks) : base(dks)
    {
        HasUpdateValue = false;
    }
    
    /// <summary>
    /// HasUpdateValue becomes true even when updateValue is null, so a null value still counts as
    /// an update.
    /// </summary>
    public DatakonfigChangeEventArgs(clsDataKonfig dk, object updateValue, DateTime updateTime) : base(dk)
    {
        UpdateValue = updateValue;
        UpdateTime = updateTime;
        HasUpdateValue = true;
    }
    
    public DatakonfigChangeEventArgs(List<clsDataKonfig> dks, object updateValue, DateTime updateTime) : base(dks)
    {
        UpdateValue = updateValue;
        UpdateTime = updateTime;
        HasUpdateValue = true;
    }
}
