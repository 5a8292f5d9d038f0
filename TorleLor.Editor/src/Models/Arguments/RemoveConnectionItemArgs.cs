namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when removing a connection item from a workspace in the editor environment.
/// </summary>
/// <remarks>This class extends <see cref="WorkspaceActionArgs"/> and is typically used to configure connection
/// item removal behavior, such as updating visual lines. Use the <see
/// cref="Erasing"/> property to obtain a preconfigured instance for standard erasure operations.</remarks>
public record RemoveConnectionItemArgs : WorkspaceActionArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the lines should be updated after performing the workspace action.
    /// </summary>
    public bool UpdateLines { get; init; } = true;

    #endregion
    #region Methods

    /// <summary>
    /// Gets an instance of <see cref="RemoveConnectionItemArgs"/> configured for erasing connection items.
    /// </summary>
    /// <remarks>The returned instance has <see cref="RemoveConnectionItemArgs.UpdateLines"/> set to <see
    /// langword="true"/> and <see cref="RemoveConnectionItemArgs.TrackActivity"/> set to <see langword="false"/>. Use
    /// this property when removing connections and updating the UI lines.</remarks>
    public static RemoveConnectionItemArgs Erasing => new() { UpdateLines = true, TrackActivity = false };

    #endregion
}
