namespace TorleLor.Editor.Models.Arguments;

/// <summary>
/// Represents arguments for adding a connection within a workspace editor context.
/// </summary>
/// <remarks>Use this class to specify options when programmatically adding connections in a workspace editor, such
/// as controlling whether the connection is added to the cache. This can be useful for scenarios where cache management
/// is relevant, such as batch operations or undo/redo support. The class extends <see
/// cref="WorkspaceActionArgs"/>.</remarks>
public record AddConnectionArgs : WorkspaceActionArgs
{
    #region Properties

    /// <summary>
    /// Gets a value indicating whether the item should be added to cache.
    /// </summary>
    public bool AddToCache { get; init; } = true;

    #endregion
}
