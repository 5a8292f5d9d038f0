namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when removing a workspace item in a simulation editor context.
/// </summary>
/// <remarks>This class extends <see cref="WorkspaceActionArgs"/> and is intended for use in scenarios where the
/// removal of a workspace item requires additional configuration, such as resetting the action status. Instances of
/// this class can be cloned using the <c>with</c> expression to create modified copies with different settings. All
/// inherited methods and behaviors from <see cref="WorkspaceActionArgs"/> are available.</remarks>
public record RemoveWorkspaceItemArgs : WorkspaceActionArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the item status should be reset.
    /// </summary>
    public bool ResetActionStatus { get; init; } = true;

    #endregion
}
