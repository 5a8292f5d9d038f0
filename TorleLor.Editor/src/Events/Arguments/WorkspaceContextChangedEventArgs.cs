/*
 * Event data for switching the workspace between the global configuration and a page.
 */
using System;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class WorkspaceContextChangedEventArgs(WorkspaceType workspaceType, EditorPage? page = null) : EventArgs
{
    public WorkspaceType WorkspaceType { get; } = workspaceType;
    /// <summary>
    /// Construction throws ArgumentNullException when the type is Page and page is null; in every
    /// other case the page is stored as it was passed.
    /// </summary>
    public EditorPage? Page { get; } = workspaceType == Enums.WorkspaceType.Page && page is null  ? throw new ArgumentNullException(nameof(page)) : page;
}
