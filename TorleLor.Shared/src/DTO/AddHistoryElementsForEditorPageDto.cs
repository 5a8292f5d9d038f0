using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO;

/// <summary>
/// Represents a request to add multiple history elements to a simulation editor page.
/// </summary>
public record AddHistoryElementsForEditorPageDto()
{
    /// <summary>
    /// Gets or sets the unique identifier of the editor page.
    /// </summary>
    public Guid EditorPageId { get; set; }

    /// <summary>
    /// Gets or sets the history items to be added to the editor page.
    /// </summary>
    public List<AddEditorPageHistoryElementDto> HistoryElements { get; set; } = [];

    /// <summary>
    /// Creates a new instance of the AddHistoryElementsForEditorPageDto class with the specified editor page ID and history elements.
    /// This constructor allows for initializing the DTO with multiple history elements to be associated with the specified editor page.
    /// </summary>
    /// <param name="editorPageId">The unique identifier of the editor page to which the history elements will be added.</param>
    /// <param name="historyItems">The collection of history elements to be added to the editor page.</param>
    public AddHistoryElementsForEditorPageDto(Guid editorPageId, IEnumerable<AddEditorPageHistoryElementDto> historyItems)
        : this()
    {
        // Chained to this(), so HistoryElements is already an empty list and AddRange appends to
        // it rather than replacing it.
        EditorPageId = editorPageId;
        // Duplicates are kept and order is preserved; a null historyItems throws
        // ArgumentNullException.
        HistoryElements.AddRange(historyItems);
    }
}

/// <summary>
/// Represents an element in the editor page history.
/// </summary>
public record AddEditorPageHistoryElementDto()
{
    /// <summary>
    /// Gets or sets the type of action represented by this history element.
    /// </summary>
    public HistoryEditorAction Action { get; set; }

    /// <summary>
    /// Gets or sets the timestamp when the change was made.
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the data associated with this history element. Mainly for client internal use.
    /// </summary>
    public string ActivityData { get; set; } = string.Empty;

    /// <summary>
    /// Creates a new instance of the AddEditorPageHistoryElementDto with the specified parameters.
    /// This constructor is used to create a history element that can be added to the editor page history.
    /// </summary>
    /// <param name="action">The type of action represented by this history element.</param>
    /// <param name="timestamp">The timestamp when the change was made.</param>
    /// <param name="activityData">The data associated with this history element, mainly for client internal use.</param>
    public AddEditorPageHistoryElementDto(HistoryEditorAction action, DateTime timestamp, string activityData) : this()
    {
        // Chained to this(), so ActivityData starts empty and is then overwritten with
        // activityData, which may be null if the caller passes null.
        Action = action;
        Timestamp = timestamp;
        ActivityData = activityData;
    }
}
