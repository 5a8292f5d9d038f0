namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when moving items within the editor workspace.
/// </summary>
/// <remarks>This class extends <see cref="WorkspaceActionArgs"/> to include properties that control how items are
/// moved, such as whether to expand content, update connection lines, or reset action status. Use instances of this
/// class to specify the desired behavior when performing move operations in the simulation editor context.</remarks>
public record MoveEditorItemsArgs : WorkspaceActionArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the content should be expanded after performing the workspace action.
    /// </summary>
    public bool ExpandContent { get; init; } = true;
    /// <summary>
    /// Gets a value indicating whether the lines should be updated after performing the workspace action.
    /// </summary>
    public bool UpdateLines { get; init; } = true;
    /// <summary>
    /// Gets a value indicating whether the item status should be reset after performing the workspace action.
    /// </summary>
    public bool ResetActionStatus { get; init; } = true;

    #endregion
}
