/*
 * Event data naming the saved editor item and the names of the properties that were saved.
 */
using System;
using System.Collections.Generic;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Events.Arguments;

public class SettingsFlyoutSaveEventArgs : EventArgs
{ 
    public IEditorItem SavedItem { get; }
    
    public List<string> SavedProperties { get; } = new();
    
    /// <summary>
    /// Copies the given names into its own list; a null argument leaves SavedProperties empty
    /// rather than null.
    /// </summary>
    public SettingsFlyoutSaveEventArgs(IEditorItem savedItem, List<string>? savedProperties = null)
    {
        SavedItem = savedItem;

        if (savedProperties != null)
            SavedProperties.AddRange(savedProperties);
    }
}
