/*
 * Event data carrying the updated extended editor path properties, which are set in the
 * constructor and read-only after that.
 */
using System;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class EditorPathPropertiesUpdatedEventArgs : EventArgs
{
    public EditorPathPropertiesUpdatedEventArgs(ExtendedEditorPathProperties properties)
    {
        Properties = properties;
    }
    
    public ExtendedEditorPathProperties Properties { get; }
}
