/*
 * Turns workspace items and IO connections into display names, type labels and history records by
 * pattern-matching on the interfaces they implement. The item form of GetDataItem combines the
 * name, type and model-id helpers with the item's ID to build a HistoryItemData. The connection
 * form reads both IO ends and their parents to fill a HistoryItemConnectionData. Anything that
 * does not match falls back to an empty string or Guid.Empty instead of null.
 */
using System;
using TorleLor.Editor.Interfaces;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Extensions;

public static class WorkspaceItemExtensions
{
    public static string GetDisplayName(this IEditorWorkspaceItem workspaceItem)
    {
        // IDataKonfigEditorItem is tested first, so an item that implements both interfaces gets
        // its datakonfig name. An item matching neither interface gives an empty string.
        return workspaceItem switch
        {
            IDataKonfigEditorItem dkItem => dkItem.DisplayName ?? "",
            IMacroEditorItem macroItem => macroItem.DisplayName ?? "",
            _ => ""
        };
    }

    public static string GetDisplayName(this IIOElementContainer container)
    {
        // A container that is not a workspace item gets an empty name.
        return container is IEditorWorkspaceItem item
            ? item.GetDisplayName()
            : "";
    }
    
    public static string GetWorkspaceType(this IEditorWorkspaceItem workspaceItem)
    {
        // The first matching interface wins. For example, an item that is both a datakonfig item
        // and a connection is labelled variable.
        return workspaceItem switch
        {
            IDataKonfigEditorItem => "variable",
            IMacroEditorItem => "function",
            IAnnotationEditorItem => "annotation",
            IConnectionEditorItem => "connection",
            _ => ""
        };
    }

    public static string GetWorkspaceType(this IIOElementContainer container)
    {
        return container is IEditorWorkspaceItem item
            ? item.GetWorkspaceType()
            : "";
    }
    
    public static Guid GetModelId(this IEditorWorkspaceItem workspaceItem)
    {
        // Only macro items have a model id; every other item gives Guid.Empty.
        return workspaceItem is IMacroEditorItem macroItem
            ? macroItem.ModelId
            : Guid.Empty;
    }
    
    public static HistoryItemData GetDataItem(this IEditorWorkspaceItem workspaceItem)
    {
        var result = new HistoryItemData()
        {
            DisplayName = workspaceItem.GetDisplayName(),
            CacheId = workspaceItem.ID,
            ModelId = workspaceItem.GetModelId(),
            Type = workspaceItem.GetWorkspaceType()
        };
        
        return result;
    }
    
    public static HistoryItemConnectionData GetDataItem(this IIOConnection connection)
    {
        var input = connection.Input;
        var output = connection.Output;
        // If a parent is null, its id falls back to Guid.Empty, and its type and name fall back to
        // empty strings, in the result below.
        var inputParent = input.GetParent();
        var outputParent = output.GetParent();

        var result = new HistoryItemConnectionData
        {
            InputIOId = input.ID,
            OutputIOId = output.ID,
            InputIOName = input.IOName ?? "",
            OutputIOName = output.IOName ?? "",
            InputIOParentId = inputParent?.ID ?? Guid.Empty,
            OutputIOParentId = outputParent?.ID ?? Guid.Empty,
            InputIOParentType = inputParent?.GetWorkspaceType() ?? "",
            OutputIOParentType = outputParent?.GetWorkspaceType() ?? "",
            InputIOParentName = inputParent?.GetDisplayName() ?? "",
            OutputIOParentName = outputParent?.GetDisplayName() ?? "",
        };
        
        return result;
    } 
}
