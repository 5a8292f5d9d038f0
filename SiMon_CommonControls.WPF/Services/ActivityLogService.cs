/*
 * Part of the common WPF control library, written from what its callers use. Keeps the activity
 * log entries in one observable collection that views bind to. Entries are added on the UI
 * thread, whichever thread logs them; with refreshView the collection's default view is refreshed
 * afterwards, so sorted or filtered views show the new entry at its place.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using SiMon_Classes;
using SiMon_CommonControls.WPF.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Services;

public class ActivityLogService : IActivityLogServiceWpf
{
	public ObservableCollection<clsDateString> ActivityLogItems { get; } = [];

	public void AddToActivityLog(string activityMessage, MessagePriority priority, DateTime? timestamp, bool refreshView = true)
	{
		AddToActivityLog(new clsDateString(activityMessage, timestamp, priority), refreshView);
	}

	public void AddToActivityLog(string activityMessage, MessagePriority priority = MessagePriority.Normal, bool refreshView = true)
	{
		AddToActivityLog(new clsDateString(activityMessage, DateTime.Now, priority), refreshView);
	}

	public void AddToActivityLog(clsDateString activityItem, bool refreshView = true)
	{
		var dispatcher = Application.Current?.Dispatcher;
		// Without a running application (or on its own thread) the entry is added directly. From
		// other threads it is queued without waiting, in the order the entries were logged.
		if (dispatcher is null || dispatcher.CheckAccess())
			AddItem(activityItem, refreshView);
		else
			dispatcher.BeginInvoke(() => AddItem(activityItem, refreshView));
	}

	private void AddItem(clsDateString activityItem, bool refreshView)
	{
		ActivityLogItems.Add(activityItem);

		if (refreshView)
			CollectionViewSource.GetDefaultView(ActivityLogItems)?.Refresh();
	}
}
