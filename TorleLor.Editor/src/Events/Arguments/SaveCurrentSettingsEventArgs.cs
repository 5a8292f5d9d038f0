/*
 * Event data carrying the workspace settings to save; they are fixed at construction and
 * read-only.
 */
using System;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class SaveCurrentSettingsEventArgs : EventArgs
{
    public WorkspaceSettings Settings { get; }

    public SaveCurrentSettingsEventArgs(WorkspaceSettings settings)
    {
        Settings = settings;
    }
}
