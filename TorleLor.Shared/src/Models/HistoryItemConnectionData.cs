namespace TorleLor.Shared.Models;

/// <summary>
/// Resembles history data for connection changes
/// </summary>
public class HistoryItemConnectionData
{
    /// <summary>
    /// Resembles the change type
    /// </summary>
    public ConnectionChangeType Type { get; set; }

    /// <summary>
    /// Resembles the info
    /// </summary>
    public string Info { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the output IO parent type
    /// </summary>
    public string OutputIOParentType { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the output IO parent name
    /// </summary>
    public string OutputIOParentName { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the name of the old output IO
    /// </summary>
    public string OutputIOName { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the ID of the old output IO parent
    /// </summary>
    public Guid OutputIOParentId { get; set; }

    /// <summary>
    /// Resembles the ID of the old output IO
    /// </summary>
    public Guid OutputIOId { get; set; }

    /// <summary>
    /// Resembles the input IO parent type
    /// </summary>
    public string InputIOParentType { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the input IO parent name
    /// </summary>
    public string InputIOParentName { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the name of the old input IO
    /// </summary>
    public string InputIOName { get; set; } = string.Empty;

    /// <summary>
    /// Resembles the ID of the old input IO parent
    /// </summary>
    public Guid InputIOParentId { get; set; }

    /// <summary>
    /// Resembles the ID of the old input IO
    /// </summary>
    public Guid InputIOId { get; set; }
}
