namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when adding multiple connections to a workspace editor.
/// </summary>
/// <remarks>This class extends <see cref="AddConnectionArgs"/> to support scenarios where multiple connections
/// are processed simultaneously. The <see cref="WorkspaceActionArgs.TrackActivity"/> property is set to false by default.
/// Use this type to specify options or settings when adding multiple connections in a batch operation.</remarks>
public record AddMultipleConnectionsArgs : AddConnectionArgs
{
    public AddMultipleConnectionsArgs()
    {
        TrackActivity = false;
    }

    /// <summary>
    /// Gets an instance of <see cref="AddMultipleConnectionsArgs"/> configured for undo operations.
    /// </summary>
    /// <remarks>The returned instance is set to add items to the cache.</remarks>
    public static AddMultipleConnectionsArgs Undo => new() { AddToCache = true };
}
