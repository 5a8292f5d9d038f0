namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when removing multiple workspace items in the simulation editor.
/// </summary>
/// <remarks>This record encapsulates options for controlling how items are removed from a workspace, such as content
/// expansion and origin tracking. Instances can be customized to support features like restoring or cutting items, and
/// can be used with record patterns for creating updated copies. This type is suitable for scenarios where bulk removal
/// of workspace items is required, including undo or cut operations.</remarks>
public record RemoveMultipleWorkspaceItemsArgs : RemoveWorkspaceItemArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the content should be expanded when removing multiple workspace items.
    /// </summary>
    public bool ExpandContent { get; init; } = true;
    /// <summary>
    /// Gets the origin action for removing multiple items.
    /// </summary>
    public RemoveMultipleItemsOriginAction OriginAction { get; init; } = RemoveMultipleItemsOriginAction.Unknown;

    #endregion
    #region Static Methods

    /// <summary>
    /// Creates a new instance of <see cref="RemoveMultipleWorkspaceItemsArgs"/> with settings configured for undo
    /// operations.
    /// </summary>
    /// <remarks>The returned instance is preconfigured to enable content expansion, disable activity tracking,
    /// and reset the action status. The origin action is set to <see
    /// cref="RemoveMultipleItemsOriginAction.Undo"/>. This property is typically used when removing multiple workspace
    /// items as part of an undo operation in a simulation editor environment.</remarks>
    public static RemoveMultipleWorkspaceItemsArgs Undo => new() { ExpandContent = true, TrackActivity = false, ResetActionStatus = true, OriginAction = RemoveMultipleItemsOriginAction.Undo };
    /// <summary>
    /// Creates a new instance of <see cref="RemoveMultipleWorkspaceItemsArgs"/> configured for cut operations.
    /// </summary>
    /// <remarks>The returned instance has content expansion and activity tracking disabled, and does not reset
    /// the action status. The origin action is set to <see cref="RemoveMultipleItemsOriginAction.Cut"/>. This is
    /// typically used when removing workspace items as part of a cut action, such as when moving items to the
    /// clipboard.</remarks>
    public static RemoveMultipleWorkspaceItemsArgs Cut => new() { ExpandContent = false, TrackActivity = false, ResetActionStatus = false, OriginAction = RemoveMultipleItemsOriginAction.Cut };
    /// <summary>
    /// Creates a new instance of <see cref="RemoveMultipleWorkspaceItemsArgs"/> configured for erase operations.
    /// </summary>
    /// <remarks>The returned instance has content expansion enabled, activity tracking disabled, and action
    /// status reset disabled. The origin action is set to <see
    /// cref="RemoveMultipleItemsOriginAction.Erase"/>. This is typically used when removing multiple workspace items in
    /// response to an 'Erase' user action.</remarks>
    public static RemoveMultipleWorkspaceItemsArgs Erase => new() { ExpandContent = true, TrackActivity = false, ResetActionStatus = false, OriginAction = RemoveMultipleItemsOriginAction.Erase };

    #endregion
}
