/*
 * Datakonfig event data for inspecting changes. The parameterless constructor starts with a new
 * empty list rather than null, so DataKonfigs can be enumerated without a null check.
 */
using System.Collections.Generic;
using SiMon_Classes;

namespace TorleLor.Editor.Events.Arguments;

public class InspectDatakonfigChangesEventArgs : DatakonfigEventArgs
{
    public InspectDatakonfigChangesEventArgs() : base(new List<clsDataKonfig>())
    { }
    
    public InspectDatakonfigChangesEventArgs(clsDataKonfig dk) : base(dk)
    { }
    
    public InspectDatakonfigChangesEventArgs(List<clsDataKonfig> dks) : base(dks)
    { }

}
