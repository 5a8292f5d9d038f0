namespace TorleLor.Shared.Models;

/// <summary>
/// Resembles item data for history items
/// </summary>
public class HistoryItemData
{
    /// <summary>
    /// Gets or sets the ID of the item
    /// </summary>
    public Guid CacheId { get; set; }

    /// <summary>
    /// Gets or sets the ID of the model
    /// </summary>
    public Guid ModelId { get; set; }

    /// <summary>
    /// Gets or sets the info
    /// </summary>
    public string Info { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the type
    /// </summary>
    public string Type { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the display name
    /// </summary>
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the old X axis value
    /// </summary>
    public double XOld { get; set; }

    /// <summary>
    /// Gets or sets the new X axis value
    /// </summary>
    public double XUpdated { get; set; }

    /// <summary>
    /// Gets or sets the old Y axis value
    /// </summary>
    public double YOld { get; set; }

    /// <summary>
    /// Gets or sets the new Y axis value
    /// </summary>
    public double YUpdated { get; set; }

    /// <summary>
    /// Gets or sets a collection of updated properties and new values
    /// </summary>
    public Dictionary<string, string> UpdatedPropertiesAndValues { get; set; } = [];
}
