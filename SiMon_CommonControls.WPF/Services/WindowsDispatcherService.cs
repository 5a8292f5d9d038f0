/*
 * Part of the common WPF control library, written from what its callers use. Runs callbacks on the
 * dispatcher of the WPF application, so view models can change bound collections from any
 * thread, and hands out dispatcher timers whose Tick is raised on the UI thread. Without a running
 * application the callbacks run on the calling thread.
 */
using System.Windows;
using System.Windows.Threading;
using SiMon_Common.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Services;

public class WindowsDispatcherService : IDispatcherService
{
	public void Invoke(Action callback)
	{
		var dispatcher = Application.Current?.Dispatcher;
		if (dispatcher is null || dispatcher.CheckAccess())
		{
			callback.Invoke();
			return;
		}

		dispatcher.Invoke(callback);
	}

	public async Task InvokeAsync(Action callback)
	{
		var dispatcher = Application.Current?.Dispatcher;
		if (dispatcher is null)
		{
			callback.Invoke();
			return;
		}

		await dispatcher.InvokeAsync(callback);
	}

	public IDispatcherTimer GetDispatcherTimer()
	{
		return new WindowsDispatcherTimerWrapper();
	}
}

/// <summary>
/// An IDispatcherTimer on top of the WPF DispatcherTimer of the current thread's dispatcher.
/// </summary>
public class WindowsDispatcherTimerWrapper : IDispatcherTimer
{
	private readonly DispatcherTimer _Timer = new();

	public WindowsDispatcherTimerWrapper()
	{
		_Timer.Tick += Timer_Tick;
	}

	public bool IsEnabled => _Timer.IsEnabled;

	public TimeSpan Interval
	{
		get => _Timer.Interval;
		set => _Timer.Interval = value;
	}

	public event EventHandler Tick;

	public void Start() => _Timer.Start();

	public void Stop() => _Timer.Stop();

	private void Timer_Tick(object? sender, EventArgs e)
	{
		// Raised with this wrapper as sender rather than the inner timer.
		Tick?.Invoke(this, EventArgs.Empty);
	}
}
