/*
 * Base event data that carries one or more datakonfigs as a list.
 */
using System;
using System.Collections.Generic;
using SiMon_Classes;

namespace TorleLor.Editor.Events.Arguments;

public class DatakonfigEventArgs : EventArgs
{
    public List<clsDataKonfig> DataKonfigs { get; }
    
    public DatakonfigEventArgs(clsDataKonfig dk)
    {
        // Wraps the single item in a new one-element list; a null dk gives a list that holds null.
        DataKonfigs = [dk];
    } 
    
    public DatakonfigEventArgs(List<clsDataKonfig> dks)
    {
        // Keeps the caller's list object itself, so later changes to that list show through here.
        DataKonfigs = dks;
    }
}
