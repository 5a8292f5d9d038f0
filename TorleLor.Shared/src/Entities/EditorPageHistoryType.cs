namespace TorleLor.Shared.Entities;

/// <summary>
/// Represents a type of event in the editor page history.
/// </summary>
public class EditorPageHistoryType
{
    /// <summary>
    /// Gets or sets the unique identifier for the history type.
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// Gets or sets the name of the history type.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the description of the history type.
    /// </summary>
    public string Description { get; set; } = string.Empty;
}
