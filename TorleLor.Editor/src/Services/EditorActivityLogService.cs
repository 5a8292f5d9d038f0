/*
 * Keeps a bounded, observable log of activity entries. Entries arrive either directly through
 * AddActivity or as AddMessageToEditorActivityMessage over the messenger, which the service
 * receives because IsActive is set in the constructor. Every change to Activities runs through the
 * dispatcher, and each add is followed by trimming the front of the list down to ActivityLimit.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Services;

public partial class EditorActivityLogService : ObservableRecipient, IEditorActivityLogService, IRecipient<AddMessageToEditorActivityMessage>
{
    private readonly IDispatcherService _DispatcherService;

    public ObservableCollection<clsDateString> Activities { get; } = new();

    [ObservableProperty]
    private int _ActivityLimit = 1000;

    public EditorActivityLogService(IMessenger messenger, IDispatcherService dispatcherService)
        : base(messenger)
    {
        _DispatcherService = dispatcherService;
        IsActive = true;
    }
    
    public void Receive(AddMessageToEditorActivityMessage message)
    {
        _DispatcherService.Invoke(() => Activities.Add(message.Content));
        CheckLimit();
    }
    
    public void AddActivity(string message, MessagePriority priority = MessagePriority.Low, DateTime? timestamp = null)
    {
        _DispatcherService.Invoke(() => Activities.Add(message, priority, timestamp));
        CheckLimit();
    }

    /// <summary>
    /// Removes entries from the front until Count equals ActivityLimit. For example, with a limit
    /// of 1000 and 1003 entries, countToPop is 3 and three RemoveAt(0) calls follow, while 1000 or
    /// fewer entries remove nothing.
    /// </summary>
    private void CheckLimit()
    {
        var countToPop = Activities.Count - ActivityLimit;

        if (countToPop < 0)
            return;

        for (var i = 0; i < countToPop; i++)
            _DispatcherService.Invoke(() => Activities.RemoveAt(0));
    }

    public void ClearActivities()
    {
        _DispatcherService.Invoke(() => Activities.Clear());
    }
}
