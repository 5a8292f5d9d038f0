using SiMon_Common.Interfaces.Services;
using System;
using System.Threading.Tasks;

namespace SiMon_Common.Services
{
    public class DefaultDispatcherService : IDispatcherService
    {
        // Without a UI thread, callbacks still run one at a time, as they would on a dispatcher.
        private readonly object _Gate = new object();

        public IDispatcherTimer GetDispatcherTimer()
        {
            return new DefaultDispatcherTimerWrapper();
        }

        public void Invoke(Action callback)
        {
            // Runs the callback synchronously on the calling thread.
            lock (_Gate) callback.Invoke();
        }

        public async Task InvokeAsync(Action callback)
        {
            // Runs the callback on a thread pool thread, not the caller's thread.
            await Task.Run(() => Invoke(callback));
        }
    }
}
