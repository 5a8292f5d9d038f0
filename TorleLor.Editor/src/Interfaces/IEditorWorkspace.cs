/*
 * Contract of an editor canvas. It adds, moves and removes items and connections, builds items and
 * connections from caches, draws snapping previews and refreshes layer visuals. Most operations
 * come in a single and a bulk form, each taking its own args object. Bulk calls return aggregates
 * or lists of what was affected. Item removal, moving and connection attempts return tasks and
 * must be awaited before their results are used. History exposes the undo and redo stacks.
 */
using SiMon_Classes;
using SiMon_Common.Models;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using TorleLor.Editor.ViewModels;
using Microsoft.Extensions.Configuration;

namespace TorleLor.Editor.Interfaces;

public interface IEditorWorkspace
{
    bool IsGlobalWorkspace { get; set; }
    bool EnableSnapping { get; }
    EditorItemCache EditorCache { get; }
    IEditorWorkspaceHistory History { get; set; }
    event EventHandler? LoadingFinished;
    CurrentEditorMode CurrentMode { get; set; }
    
    void AddWorkspaceItem(IEditorWorkspaceItem item, (double x, double y)? presetPosition, AddWorkspaceItemArgs args);
    AddedItemsAggregate AddWorkspaceItems(IEnumerable<EditorItemAndPosition> itemsAndPositions,
        AddMultipleWorkspaceItemsArgs args);
    /// <summary>
    /// Takes two IO elements rather than a finished connection and reports the outcome as an
    /// AddConnectionResult.
    /// </summary>
    Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, AddConnectionArgs args);
    /// <summary>
    /// Same as above, but also passes path properties for the new connection.
    /// </summary>
    Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, ExtendedEditorPathProperties pathProperties, AddConnectionArgs args);
    void AddConnection(IIOConnection connection, AddConnectionArgs args);
    /// <summary>
    /// Also passes the drawn connection item to use for this connection.
    /// </summary>
    void AddConnection(IIOConnection connection, IConnectionEditorItem line, AddConnectionArgs args);
    void AddConnections(IEnumerable<IIOConnection> connections, AddMultipleConnectionsArgs args);
    Task<RemovedItemsAggregate> RemoveWorkspaceItems(IEnumerable<IEditorWorkspaceItem> items,
        RemoveMultipleWorkspaceItemsArgs args);
    Task<RemovedItemData> RemoveWorkspaceItem(IEditorWorkspaceItem item, RemoveWorkspaceItemArgs args);
    IIOConnection? RemoveConnection(IConnectionEditorItem item, RemoveConnectionItemArgs args);
    /// <summary>
    /// Takes the connection model instead of its drawn item; either overload may return null.
    /// </summary>
    IIOConnection? RemoveConnection(IIOConnection item, RemoveConnectionItemArgs args);
    List<IIOConnection> RemoveConnections(IEnumerable<IConnectionEditorItem> items, RemoveConnectionItemArgs args);
    List<IIOConnection> RemoveConnections(IEnumerable<IIOConnection> items, RemoveConnectionItemArgs args);
    Task RemoveSelectedItems();
    Task MoveItems(IEnumerable<IEditorWorkspaceItem> items, Vector2D movementVector, MoveEditorItemsArgs args);
    /// <summary>
    /// Builds workspace items from the editor cache and a clsCacheBase through the given services;
    /// logger and progress default to null.
    /// </summary>
    Task<List<IEditorWorkspaceItem>> GenerateWorkspaceItems(EditorItemCache editorCache, clsCacheBase simonCache,
        IEditorItemServiceManager imageSourceService, ICacheService macroEditorCacheService,
        IConfiguration configuration, IImageHandlerService imageHandlerService, ILogger? logger = null,
        IProgress<clsDateString>? progress = null);
    Task GenerateIOConnections(EditorItemCache editorCache, List<DataKonfigTriggerMacro> triggerMacros, ILogger? logger = null,
        IProgress<clsDateString>? progress = null);
    /// <summary>
    /// The block list is keyed by Guid, with a string per entry.
    /// </summary>
    Task UpdateDatakonfigInputBlockers(Dictionary<Guid, string> dkBlockList);
    /// <summary>
    /// Position defaults to null and adjustForZoom to false.
    /// </summary>
    void DrawSnappingPreview(double width, double height, (double x,double y)? position = null, bool adjustForZoom = false);
    void RemoveSnappingPreview();
    (double x, double y) GetMousePosition();
    void SetConnectionReferences(List<DataKonfigTriggerMacro> triggerMacros);
    void UpdateLayerVisuals(EditorPageLayer? layer = null);
    
    void UpdateWorkspaceItemInfoName(IMacroEditorItem item);
    void CleanUp();
}
