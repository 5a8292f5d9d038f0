namespace TorleLor.Shared.Models;

/// <summary>
/// Resembles history data items
/// </summary>
public class HistoryActivityData
{
    /// <summary>
    /// Resembles a collection of added items
    /// </summary>
    public List<HistoryItemData> AddedItems { get; set; } = [];

    /// <summary>
    /// Resembles a collection of removed items
    /// </summary>
    public List<HistoryItemData> RemovedItems { get; set; } = [];

    /// <summary>
    /// Resembles a collection of updated items
    /// </summary>
    public List<HistoryItemData> UpdatedItems { get; set; } = [];

    /// <summary>
    /// Resembles a collection of changed connections
    /// </summary>
    public List<HistoryItemConnectionData> Connections { get; set; } = [];
}
