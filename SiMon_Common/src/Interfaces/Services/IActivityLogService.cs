/*
 * Holds activity log entries in an observable collection, which notifies bound views of changes.
 * The overloads add a message with a priority and an optional timestamp, or a prebuilt
 * clsDateString, each taking a refreshView flag.
 */
using System.Collections.ObjectModel;
using SiMon_Classes;

namespace SiMon_Common.Interfaces.Services;


public interface IActivityLogService
{
    public ObservableCollection<clsDateString> ActivityLogItems { get; }

    public void AddToActivityLog(string activityMessage, MessagePriority priority, DateTime? timestamp, bool refreshView = true);
    public void AddToActivityLog(string activityMessage, MessagePriority priority = MessagePriority.Normal, bool refreshView = true);
    public void AddToActivityLog(clsDateString activityItem, bool refreshView = true);
}
