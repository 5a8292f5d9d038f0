/*
 * Wraps System.Timers.Timer behind IDispatcherTimer and re-raises each Elapsed as Tick, with this
 * wrapper as sender. Elapsed runs on a thread-pool thread, so Tick handlers do not run on a UI
 * thread.
 */
using SiMon_Common.Interfaces.Services;
using System;

namespace SiMon_Common.Services
{
    public class DefaultDispatcherTimerWrapper : IDispatcherTimer
    {
        private readonly System.Timers.Timer _Timer;
        public DefaultDispatcherTimerWrapper()
        {
            _Timer = new System.Timers.Timer();
            _Timer.Elapsed += TimerCallback;
        }

        public bool IsEnabled => _Timer.Enabled;

        public TimeSpan Interval 
        { 
            get => TimeSpan.FromMilliseconds(_Timer.Interval);
            // System.Timers.Timer rejects zero or negative intervals with ArgumentException.
            set => _Timer.Interval = value.TotalMilliseconds;
        }

        public event EventHandler Tick;

        public void Start()
        {
            _Timer.Start();
        }

        public void Stop()
        {
            _Timer.Stop();
        }

        private void TimerCallback(object? sender, System.Timers.ElapsedEventArgs e)
        {
            // With no subscribers, the elapsed tick is dropped.
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
