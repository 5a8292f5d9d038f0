using System;

namespace TorleLor.Shared.Entities;

/// <summary>
/// Represents a history entry for an editor page within a simulation.
/// </summary>
public class EditorPageHistoryEntry
{
    /// <summary>
    /// Gets or sets the unique identifier for the history entry.
    /// </summary>
    public Guid ID { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier for the editor page history associated with the history entry.
    /// </summary>
    public Guid EditorPageHistoryID { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier for the type of the history entry.
    /// </summary>
    public int HistoryTypeID { get; set; }

    /// <summary>
    /// Gets or sets the timestamp indicating when the history entry was created.
    /// </summary>
    public DateTime Timestamp { get; set; }

    // Navigation properties

    /// <summary>
    /// Gets or sets the editor page history associated with the history entry.
    /// </summary>
    public SimulationEditorPageHistory EditorPageHistory { get; set; } = null!;

    /// <summary>
    /// Gets or sets the history type associated with the history entry.
    /// </summary>
    public EditorPageHistoryType HistoryType { get; set; } = null!;

    /// <summary>
    /// Additional data for each history entry, to be used by the front end.
    /// </summary>
    public string ActivityData { get; set; } = string.Empty;
}
