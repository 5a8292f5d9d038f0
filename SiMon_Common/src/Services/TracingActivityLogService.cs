using System;
using System.Collections.ObjectModel;

using SiMon_Classes;
using SiMon_Common.Interfaces.Services;

namespace SiMon_Common.Services;

/// <summary>
/// Log items are kept in a single collection that lives as long as the service.
/// </summary>
public class TracingActivityLogService : IActivityLogService
{
	public ObservableCollection<clsDateString> ActivityLogItems { get; } = [];

	public void AddToActivityLog(string activityMessage, MessagePriority priority = MessagePriority.Normal, bool refreshView = true)
	{
		AddToActivityLog(
			new clsDateString(activityMessage, DateTime.Now, priority),
			refreshView
		);
	}


	public void AddToActivityLog(clsDateString activityItem, bool refreshView = true)
	{
		// The item is added to the shared collection; refreshView is never
		// used.
		ActivityLogItems.Add(activityItem);
	}


	public void AddToActivityLog(string activityMessage, MessagePriority priority, DateTime? timestamp, bool refreshView = true)
	{
		// The timestamp may be null here and is passed on to clsDateString unchanged.
		AddToActivityLog(
			new clsDateString(activityMessage, timestamp, priority),
			refreshView
		);
	}
}
