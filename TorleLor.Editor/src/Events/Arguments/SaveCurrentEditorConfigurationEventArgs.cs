/*
 * Empty event data asking for the current editor configuration to be saved.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class SaveCurrentEditorConfigurationEventArgs : EventArgs
{
    public SaveCurrentEditorConfigurationEventArgs()
    {
    }
}
