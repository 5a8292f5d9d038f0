namespace TorleLor.Client.Library.Models;

/// <summary>
///     Contains the result of a data source type selection operation.
/// </summary>
public class DataSourceTypeSelectionResult
{
    /// <summary>
    ///     The container containing information about the respective data source type and its selection.
    /// </summary>
    public required DataSourceTypeSelector Selector { get; init; }
    /// <summary>
    ///     An optional collection of files or directory paths that were already selected.
    ///     If no path is contained within the collection, no filters shall be applied to a subsequent dialog query.
    /// </summary>
    public List<string> PreselectedFilePaths { get; } = [];
}
