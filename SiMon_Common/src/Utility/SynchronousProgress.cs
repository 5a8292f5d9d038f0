namespace SiMon_Common.Utility;
// The built-in Progress<T> reports asynchronously; this implementation invokes the handler directly on the calling thread
public class SynchronousProgress<T> : IProgress<T>
{
    public SynchronousProgress(Action<T> handler)
    {
        Handler = handler;
    }

    /// <summary>
    /// The handler runs inside Report on the caller's thread, so Report does not return until the
    /// handler has finished.
    /// </summary>
    public void Report(T value)
    {
        Handler.Invoke(value);
    }

    public Action<T> Handler { get; }
}
