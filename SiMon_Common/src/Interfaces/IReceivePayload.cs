/*
 * Two payload receivers: one synchronous, one asynchronous that reports a bool.
 */
namespace SiMon_Common.Interfaces;

public interface IReceivePayload
{
    public void Receive(object payload);
}

public interface IReceiveAsyncPayload
{
    public Task<bool> ReceiveAsync(object payload);
}
