/*
 * Runs the factory on the thread pool only when the object is first awaited, then caches that one
 * task so every later await shares its result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SiMon_Classes
{
    public class AsyncLazy<T>
    {
        private readonly Lazy<Task<T>> _Instance;

        public AsyncLazy(Func<T> factory)
        {
            _Instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public AsyncLazy(Func<Task<T>> factory)
        {
            _Instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return _Instance.Value.GetAwaiter();
        }
    }
}
