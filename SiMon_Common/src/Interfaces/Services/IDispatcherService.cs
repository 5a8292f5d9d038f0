/*
 * Abstracts the UI dispatcher so callbacks run on it synchronously or asynchronously. It also
 * supplies a timer with Interval, Start, Stop and a Tick event.
 */
using System;
using System.Threading.Tasks;

namespace SiMon_Common.Interfaces.Services;

public interface IDispatcherService
{
	Task InvokeAsync(Action callback);
	void Invoke(Action callback);
	IDispatcherTimer GetDispatcherTimer();
}


public interface IDispatcherTimer
{
	bool IsEnabled { get; }
	TimeSpan Interval { get; set; }
	event EventHandler Tick;
	void Start();
	void Stop();
}
