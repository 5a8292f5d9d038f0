namespace TorleLor.Shared.Enums;

/// <summary>
///     Workspace layer types
/// </summary>
public enum WorkspaceLayerType
{
    /// <summary>
    /// The numbers are fixed explicitly, so a stored layer number keeps its meaning even if members
    /// are reordered.
    /// </summary>
    DefaultLayer = 0,
    AnnotationLayer = 1,
    DatakonfigLayer = 2,
    MacroItemLayer = 3,
    VariedLayer = 4,
    CustomVariedLayer = 5
}
