namespace TorleLor.Shared.Entities;

/// <summary>
/// Represents the history of changes made to a simulation editor page.
/// </summary>
public class SimulationEditorPageHistory
{
    /// <summary>
    /// Gets or sets the unique identifier for the simulation editor page history entry.
    /// </summary>
    public Guid ID { get; set; }
    
    /// <summary>
    /// Gets or sets the unique identifier of the editor page for which this history entry is recorded.
    /// </summary>
    public Guid EditorPageID { get; set; }

    // Navigation properties

    /// <summary>
    /// Gets or sets the editor page associated with this history entry.
    /// </summary>
    public SimulationEditorPage EditorPage { get; set; } = null!;

    /// <summary>
    /// Gets the collection of history entries associated with this page history.
    /// </summary>
    public ICollection<EditorPageHistoryEntry> HistoryEntries { get; } = [];
}
