/*
 * Holds the recorded history of one editor page as a list of timestamped items, each with an
 * action and its activity data string.
 */
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO;

public record EditorPageHistoryDto
{
    public Guid HistoryId { get; }
    public Guid EditorPageId { get; }

    /// <summary>
    /// The constructor copies the elements of the passed list into this separate list, so later
    /// changes to the caller's list do not reach this record; a null list makes AddRange throw.
    /// </summary>
    public List<EditorPageHistoryItemDto> HistoryElements { get; } = new ();

    public EditorPageHistoryDto(Guid historyId, Guid editorPageId, List<EditorPageHistoryItemDto> historyElements)
    {
        HistoryId = historyId;
        EditorPageId = editorPageId;
        HistoryElements.AddRange(historyElements);
    }
}

public record EditorPageHistoryItemDto
{
    public Guid HistoryItemId { get; }
    public HistoryEditorAction Action { get; }
    public DateTime Timestamp { get; }
    /// <summary>
    /// The constructor always overwrites this empty default with whatever is passed, null included.
    /// </summary>
    public string ActivityData { get; } = string.Empty;

    public EditorPageHistoryItemDto(Guid historyItemId, HistoryEditorAction action, DateTime timestamp, string activityData)
    {
        HistoryItemId = historyItemId;
        Action = action;
        Timestamp = timestamp;
        ActivityData = activityData;
    }
}
