/*
 * Rebuilds the editor workspace from supplied caches and services, and declares the records,
 * delegates and connection handler it uses. GenerateWorkspaceItems clears the current workspace,
 * stores the caches, then builds items without lines while a busy indicator is shown. Failures
 * become a toast, an activity message and an empty list. A closed line detaches its handler,
 * removes its connection and resets the action status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Pathfinding;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    #region Records

    /// <summary>
    /// Bundles a connection with its start and end points and path-finding settings, so one value
    /// carries everything a route search needs.
    /// </summary>
    public record ConnectionPathFindingParameter(
        IOConnection Connection,
        System.Windows.Point StartPoint,
        System.Windows.Point EndPoint,
        PathFindingSettings Settings);

    /// <summary>
    /// Pairs a connection with the input and output indexes it occupied, so it can be re-attached
    /// at the same positions.
    /// </summary>
    public record ConnectionToRestore(
        IOConnection Connection,
        int InputIndex,
        int OutputIndex);

    #endregion Records

    #region Event Handlers

    private async void OnLineClosed(object sender, RoutedEventArgs e)
    {
        if (sender is EditorLine line)
        {
            // Detaches this handler first, so the removed line keeps no subscription to this
            // workspace.
            line.Close -= OnLineClosed;
            RemoveConnection(line, true, true);
            await ResetActionStatus(true, true, true, true);
        }
    }

    #endregion

    #region Delegates

    public delegate Task AsyncBusyMessageHandler<in T>(object sender, T message);

    #endregion

    #region Nested Types

    private enum ConnectionAction
    {
        Added,
        Removed
    }

    #endregion

    #region Delegates

    public delegate void MacroItemEventHandler(string macroItemIdentifier);

    #endregion

    public async Task<List<IEditorWorkspaceItem>?> GenerateWorkspaceItems(
        EditorItemCache editorCache,
        clsCacheBase? simonCache,
        Interfaces.Services.IEditorItemServiceManager serviceManager,
        Interfaces.Services.ICacheService macroEditorCacheService,
        IConfiguration configuration,
        IImageHandlerService imageHandlerService,
        ILogger logger = null,
        IProgress<clsDateString>? progress = null)
    {
        // Clears the existing workspace before the caches are replaced, so old items are not mixed
        // with the new ones.
        ClearCurrentWorkspace();
        EditorCache = editorCache;
        EditorItemCacheManagerWpf cacheManager = EditorItemCacheManager;
        // Keeps the current reference when the same cache object is passed again; otherwise the
        // new one is taken, even when it is null.
        SiMonCache = ReferenceEquals(simonCache, SiMonCache) ? SiMonCache : simonCache;

        try
        {
            try
            {
                await ShowBusy(true, "Workspace is being constructed");
                List<EditorWorkspaceItem> workspaceItems = await GenerateWorkspaceWithoutLines(
                    SiMonCache,
                    cacheManager,
                    serviceManager,
                    macroEditorCacheService,
                    configuration,
                    imageHandlerService,
                    logger,
                    progress);

                // Upcasts each concrete item to the interface type the method returns.
                return workspaceItems.Select(x => (IEditorWorkspaceItem)x).ToList();
            }
            catch (Exception e)
            {
                ShowToast("Could not load workspace, maybe some elements are missing");
                await ShowBusy(false, "");
                SendActivity(e.Message);
                // Returns an empty list rather than null, although the return type allows null.
                return [];
            }
        }
        finally
        {
            // Runs on every path, so the busy indicator is cleared on success as well; after a
            // failure it is cleared a second time.
            await ShowBusy(false, "");
        }
    }
}
