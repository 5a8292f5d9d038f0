namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when adding multiple items to a workspace in a simulation editor context.
/// </summary>
/// <remarks>This class extends <see cref="AddWorkspaceItemArgs"/> to provide additional properties specific to
/// scenarios where multiple items are added to a workspace at once. Instances of this class can be created using
/// factory methods that configure the arguments for common editor actions such as restore, copy-and-paste, or
/// cut-and-paste operations. The properties control layout updates, origin tracking, and other editor behaviors relevant
/// to batch item addition.</remarks>
public record AddMultipleWorkspaceItemsArgs : AddWorkspaceItemArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the layout should be updated after performing the workspace action.
    /// </summary>
    public bool UpdateLayout { get; init; } = true;
    /// <summary>
    /// Gets the origin action for adding multiple items.
    /// </summary>
    public AddMultipleItemsOriginAction OriginAction { get; init; } = AddMultipleItemsOriginAction.Unknown;

    #endregion
    #region Methods

    /// <summary>
    /// Creates a new instance of <see cref="AddMultipleWorkspaceItemsArgs"/> configured for restore operations.
    /// </summary>
    /// <returns>An <see cref="AddMultipleWorkspaceItemsArgs"/> instance with settings appropriate for restoring items during a
    /// session or workspace recovery. The returned arguments ensure that items are added to the cache, update search
    /// and search results, skip certain position adjustments, and update the layout as needed for a complete restore
    /// operation.</returns>
    public static AddMultipleWorkspaceItemsArgs Restore(bool trackActivity)
    {
        return new AddMultipleWorkspaceItemsArgs
        {
            AddToCache = true,
            UpdateSearch = true,
            UpdateSearchGrid = true,
            EnableSnapping = false,
            CenterItemAroundMouse = false,
            ExpandContent = false,
            UpdateLayout = true,
            TrackActivity = trackActivity,
            OriginAction = AddMultipleItemsOriginAction.Restore
        };
    }

    /// <summary>
    /// Creates a new instance of <see cref="AddMultipleWorkspaceItemsArgs"/> configured for copy and paste operations.
    /// </summary>
    /// <returns>An <see cref="AddMultipleWorkspaceItemsArgs"/> object with properties set to support copy and paste actions.
    /// The returned object ensures that added items are cached, search is updated, and the layout is refreshed after
    /// the operation.</returns>
    public static AddMultipleWorkspaceItemsArgs CopyAndPaste(bool trackActivity = false, bool offsetCoordinatesForWorkspaceExpansion = false)
    {
        return new AddMultipleWorkspaceItemsArgs
        {
            AddToCache = true,
            UpdateSearch = true,
            UpdateSearchGrid = true,
            EnableSnapping = false,
            CenterItemAroundMouse = false,
            ExpandContent = offsetCoordinatesForWorkspaceExpansion,
            UpdateLayout = true,
            TrackActivity = trackActivity,
            OriginAction = AddMultipleItemsOriginAction.CopyAndPaste
        };
    }

    /// <summary>
    /// Creates a new instance of <see cref="AddMultipleWorkspaceItemsArgs"/> configured for cut and paste operations.
    /// </summary>
    /// <returns>An <see cref="AddMultipleWorkspaceItemsArgs"/> instance with properties set to support cut and paste actions,
    /// including cache updates, search updates, and layout refresh.</returns>
    public static AddMultipleWorkspaceItemsArgs CutAndPaste(bool trackActivity = false, bool offsetCoordinatesForWorkspaceExpansion = false)
    {
        return new AddMultipleWorkspaceItemsArgs
        {
            AddToCache = true,
            UpdateSearch = true,
            UpdateSearchGrid = true,
            EnableSnapping = false,
            CenterItemAroundMouse = false,
            ExpandContent = offsetCoordinatesForWorkspaceExpansion,
            UpdateLayout = true,
            TrackActivity = trackActivity,
            OriginAction = AddMultipleItemsOriginAction.CutAndPaste
        };
    }

    #endregion
}
