/*
 * Actions that can be recorded in the model editor's history, each with a Description attribute
 * giving readable text for the entry.
 */
using System.ComponentModel;

namespace TorleLor.Shared.Enums;

/// <summary>
///     Possible actions to be stored in the history of the model editor
/// </summary>
public enum HistoryEditorAction
{
    /// <summary>
    /// Numbering starts at 1, so a zero value matches no named member; AddedFunction is 2, and each
    /// later member counts up by one.
    /// </summary>
    [Description("An unknown and/or unsupported action was performed")]
    Unknown = 1,
    [Description("Added function")] AddedFunction,
    [Description("Added variable")] AddedVariable,
    [Description("Added annotation")] AddedAnnotation,
    [Description("Added connection")] AddedConnection,
    [Description("Added multiple items")] AddedMultipleItems,
    [Description("Added items during initialisation")] AddedMultipleItemsDuringInitialisation,
    [Description("Added connections during initialisation")] AddedMultipleConnectionsDuringInitialisation,
    [Description("Removed function")] RemovedFunction,
    [Description("Removed variable")] RemovedVariable,
    [Description("Removed annotation")] RemovedAnnotation,
    /// <summary>
    /// One entry covers one or more removed connections, as its description says.
    /// </summary>
    [Description("Removed connection(s)")] RemovedConnection,
    [Description("Removed selection")] RemovedMultipleItemsInSelection,
    [Description("Erasing")] RemovedMultipleItemsByErasing,
    [Description("Cleared all items")] RemovedMultipleItemsByClearingAll,
    [Description("Changed item position")] MovedItemsByDragging,
    [Description("Copy & paste")] CopyAndPaste,
    [Description("Cut & paste")] CutAndPaste,
    [Description("Saved")] Save,
    [Description("Updated connection")] UpdateConnection,
    /// <summary>
    /// Last member, value 21; new members added after it leave the values of earlier members
    /// unchanged.
    /// </summary>
    [Description("Resized item")] ResizeSingleItem
}
