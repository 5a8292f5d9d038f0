/*
 * Implements the editor workspace contract as a control that holds no items or connections. Every
 * add, remove, move and update member either does nothing or returns an empty or neutral result,
 * such as an empty list, null, the origin or an error. Asynchronous members finish at once.
 * Callers can therefore treat this control like any other workspace, and none of their calls
 * changes any state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using SiMon_Classes;
using SiMon_Common.ReturnValues;
using Microsoft.Extensions.Configuration;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.Controls
{
    public class UnloadedWorkspace : UserControl, IEditorWorkspace
    {
        /// <summary>
        /// Defaults to false. It is the only settable flag, and no other member here reads it.
        /// </summary>
        public bool IsGlobalWorkspace { get; set; } = false;
        /// <summary>
        /// This class never raises the event, so handlers attached to it here are not called.
        /// </summary>
        public event EventHandler LoadingFinished;

        /// <summary>
        /// Always false, so callers that check it before calling the snapping preview members skip
        /// that work.
        /// </summary>
        public bool EnableSnapping => false;

        /// <summary>
        /// Each read builds a new empty cache, so changes made to one instance are lost at the next
        /// read.
        /// </summary>
        public EditorItemCache EditorCache => new EditorItemCache();

        public CurrentEditorMode CurrentMode { get; set; }

        public IEditorWorkspaceHistory History { get; set; }

        public void AddConnection(IIOConnection connection, AddConnectionArgs args)
        {
            
        }

        public void AddConnection(IIOConnection connection, IConnectionEditorItem line, AddConnectionArgs args)
        {
            
        }

        public void AddConnections(IEnumerable<IIOConnection> connections, AddMultipleConnectionsArgs args)
        {
            
        }

        public void AddWorkspaceItem(IEditorWorkspaceItem item, (double x, double y)? presetPosition, AddWorkspaceItemArgs args)
        {
            
        }

        public void CleanUp()
        {
        }

        public void DrawSnappingPreview(double width, double height, (double x, double y)? position = default, bool adjustForZoom = false)
        {
        }

        /// <summary>
        /// Awaiting an already completed task lets the method return immediately without generating
        /// any connections.
        /// </summary>
        public async Task GenerateIOConnections(EditorItemCache editorCache, List<DataKonfigTriggerMacro> triggerMacros, ILogger? logger = null, IProgress<clsDateString>? progress = null)
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Ignores every service and the progress reporter, and returns a new empty list, so
        /// callers get zero workspace items.
        /// </summary>
        public async Task<List<IEditorWorkspaceItem>> GenerateWorkspaceItems(EditorItemCache editorCache, clsCacheBase prinomexCache, IEditorItemServiceManager imageSourceService, ICacheService macroEditorCacheService, IConfiguration configuration, IImageHandlerService imageHandlerService, ILogger? logger = null, IProgress<clsDateString>? progress = null)
        {
            await Task.CompletedTask;
            return [];
        }

        /// <summary>
        /// Always reports the origin (0, 0), whatever the pointer position is.
        /// </summary>
        public (double x, double y) GetMousePosition()
        {
            return (0, 0);
        }

        public async Task RemoveSelectedItems()
        {
            await Task.CompletedTask;
        }

        public void RemoveSnappingPreview()
        {
            
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IEditorWorkspace reference. The aggregate wraps an empty collection, which means zero
        /// items were removed.
        /// </summary>
        async Task<RemovedItemsAggregate> IEditorWorkspace.RemoveWorkspaceItems(IEnumerable<IEditorWorkspaceItem> items, RemoveMultipleWorkspaceItemsArgs args)
        {
            await Task.CompletedTask;
            return new RemovedItemsAggregate([]);
        }

        /// <summary>
        /// A null result tells the caller that no item data was removed.
        /// </summary>
        async Task<RemovedItemData?> IEditorWorkspace.RemoveWorkspaceItem(IEditorWorkspaceItem item, RemoveWorkspaceItemArgs args)
        {
            await Task.CompletedTask;
            return null;
        }

        /// <summary>
        /// Returns null for both overloads, which means no connection was removed.
        /// </summary>
        IIOConnection? IEditorWorkspace.RemoveConnection(IConnectionEditorItem item, RemoveConnectionItemArgs args)
        {
            return null;
        }

        IIOConnection? IEditorWorkspace.RemoveConnection(IIOConnection item, RemoveConnectionItemArgs args)
        {
            return null;
        }

        /// <summary>
        /// Both overloads return a new empty list, however many items are passed in.
        /// </summary>
        List<IIOConnection> IEditorWorkspace.RemoveConnections(IEnumerable<IConnectionEditorItem?> items, RemoveConnectionItemArgs args)
        {
            return [];
        }

        List<IIOConnection> IEditorWorkspace.RemoveConnections(IEnumerable<IIOConnection?> items, RemoveConnectionItemArgs args)
        {
            return [];
        }

        public void SetConnectionReferences(List<DataKonfigTriggerMacro> triggerMacros)
        {
            
        }

        /// <summary>
        /// Both overloads return an error result instead of adding a connection, so callers take
        /// their failure path.
        /// </summary>
        public async Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, AddConnectionArgs args)
        {
            await Task.CompletedTask;
            return new ErrorData("Not implemented", null).AsError();
        }

        public async Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, ExtendedEditorPathProperties pathProperties, AddConnectionArgs args)
        {
            await Task.CompletedTask;
            return new ErrorData("Not implemented", null).AsError();
        }

        AddedItemsAggregate IEditorWorkspace.AddWorkspaceItems(IEnumerable<EditorItemAndPosition> itemsAndPositions, AddMultipleWorkspaceItemsArgs args)
        {
            // Echoes each requested item and position back as added, with a null connection list.
            // The cast gives the null argument a type so that the constructor call can be
            // resolved.
            return new AddedItemsAggregate(itemsAndPositions.Select(x => new AddedItemData(x, (List<IIOConnection>?)null)));
        }

        async Task IEditorWorkspace.MoveItems(IEnumerable<IEditorWorkspaceItem> items, SiMon_Common.Models.Vector2D movementVector, MoveEditorItemsArgs args)
        {
            await Task.CompletedTask;
        }

        public async Task UpdateDatakonfigInputBlockers(Dictionary<Guid, string> dkBlockList)
        {
            await Task.CompletedTask;
        }

        public void UpdateLayerVisuals(EditorPageLayer? layer = null)
        {
            
        }

        public void UpdateWorkspaceItemInfoName(IMacroEditorItem item)
        {
            
        }
    }
}
