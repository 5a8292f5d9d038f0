namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents the arguments used when removing multiple connection items in a simulation editor context, such as during
/// an undo operation.
/// </summary>
/// <remarks>This class extends <see cref="RemoveConnectionItemArgs"/> and provides additional configuration for how
/// connection items are removed, including whether to update lines and whether to track activity. Use the provided
/// properties to control the behavior of the removal operation as needed for your workflow.</remarks>
public record RemoveMultipleConnectionsItemArgs : RemoveConnectionItemArgs
{
    /// <summary>
    /// Creates a new instance of <see cref="RemoveMultipleConnectionsItemArgs"/> configured for undo operations.
    /// </summary>
    /// <remarks>Use this property to obtain an instance with settings appropriate for restoring or undoing the
    /// removal of multiple connections, such as updating lines and disabling activity tracking.</remarks>
    public static RemoveMultipleConnectionsItemArgs Undo => new() { UpdateLines = true, TrackActivity = false };
}
