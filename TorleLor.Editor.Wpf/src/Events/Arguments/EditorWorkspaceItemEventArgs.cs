/*
 * Event data carrying one workspace item, fixed once at construction.
 */
using System;
using TorleLor.Editor.Controls.Workspace;

namespace TorleLor.Editor.Events.Arguments
{
    public class EditorWorkspaceItemEventArgs(EditorWorkspaceItem item) : EventArgs
    {
        public EditorWorkspaceItem Item { get; } = item;
    }
}
