/*
 * Keeps activity entries in an observable collection with a settable limit. Entries come from
 * AddActivity, with priority defaulting to Information and an optional timestamp, or as messenger
 * messages.
 */
using SiMon_Classes;
using TorleLor.Editor.Messages;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorActivityLogService : IRecipient<AddMessageToEditorActivityMessage>
{
    ObservableCollection<clsDateString> Activities { get; }
    public int ActivityLimit { get; set; }
    void AddActivity(string message, MessagePriority priority = MessagePriority.Information,
        DateTime? timestamp = null);
    void ClearActivities();
}
