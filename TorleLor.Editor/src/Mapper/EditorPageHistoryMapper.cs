/*
 * Turns an editor history entry into a DTO holding its action type, the time it was performed and
 * its action data serialised as JSON.
 */
using System.Diagnostics;
using System.Text.Json;
using TorleLor.Editor.Models.History;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Mapper;

public static class EditorPageHistoryMapper
{
    public static AddEditorPageHistoryElementDto ToDto(this EditorActionHistoryItem historyItem)
    {
        var reportedAction = historyItem.ActionType;
        var time = historyItem.Performed;
        var activityData = historyItem.GetActionData();
        // If serialisation throws, this placeholder text is sent instead and a warning is traced,
        // so the history entry is still produced.
        var serializedData = "<Failed to serialise>";
        try
        {
            serializedData = JsonSerializer.Serialize(activityData);
        }
        catch (Exception ex)
        {
            Trace.TraceWarning($"Failed to serialise activity data, ex: {ex}");
        }

        return new AddEditorPageHistoryElementDto(reportedAction, time, serializedData);
    }
}
