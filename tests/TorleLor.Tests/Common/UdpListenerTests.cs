/*
 * Tests UdpListener by sending real UTF-8 datagrams over loopback to a port found free just
 * before. Each test starts the listen loop with a callback and a cancellation token, then waits
 * for the callback through a TaskCompletionSource bounded by a five-second timeout. Afterwards it
 * cancels and expects the loop task to end with OperationCanceledException. The second test also
 * checks that a listener runs one loop at a time and can be started again once stopped.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using SiMon_Common.Web;

namespace TorleLor.Tests.Common;

public class UdpListenerTests
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

    private static int FreeLoopbackPort()
    {
        // Binding to port 0 lets the operating system pick a free port; the probe is disposed on
        // return, which frees the port for the listener to bind.
        using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
    }

    private static async Task SendAsync(int port, string text)
    {
        using var sender = new UdpClient();
        var bytes = Encoding.UTF8.GetBytes(text);
        await sender.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, port));
    }

    private static async Task<T> Within<T>(Task<T> task)
    {
        // WhenAny returns whichever task finishes first; if that is the delay, the Same assertion
        // fails instead of the test hanging.
        Assert.Same(task, await Task.WhenAny(task, Task.Delay(Timeout)));
        return await task;
    }

    // The loop ends by cancellation, which surfaces as OperationCanceledException.
    private static async Task StopAsync(CancellationTokenSource cts, Task listening)
    {
        cts.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => listening.WaitAsync(Timeout));
    }

    [Fact]
    public async Task Datagram_ReachesTheCallback_UntilCancelled()
    {
        var port = FreeLoopbackPort();
        var listener = new UdpListener(IPAddress.Loopback, port);
        // RunContinuationsAsynchronously keeps the test's continuation from running inline on the
        // listener's receive loop when the callback sets the result.
        var received = new TaskCompletionSource<(UdpListener, UdpReceiveResult)>(TaskCreationOptions.RunContinuationsAsynchronously);
        using var cts = new CancellationTokenSource();

        var listening = listener.StartListening((l, r) => received.TrySetResult((l, r)), cts.Token);
        await SendAsync(port, "status:ok");

        var (source, result) = await Within(received.Task);
        Assert.Same(listener, source);
        Assert.Equal("status:ok", Encoding.UTF8.GetString(result.Buffer));
        Assert.Equal(IPAddress.Loopback, result.RemoteEndPoint.Address);
        await StopAsync(cts, listening);
    }

    [Fact]
    public async Task OneLoopPerListener_ASecondStartReturnsAtOnce_AndAfterStoppingItCanListenAgain()
    {
        var port = FreeLoopbackPort();
        var listener = new UdpListener(IPAddress.Loopback, port);
        using var first = new CancellationTokenSource();

        var listening = listener.StartListening((_, _) => { }, first.Token);
        // A second start while the first loop runs gives an already completed task instead of a
        // second loop.
        var second = listener.StartListening((_, _) => { }, CancellationToken.None);
        Assert.True(second.IsCompletedSuccessfully);
        await StopAsync(first, listening);

        var received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        using var again = new CancellationTokenSource();
        var relistening = listener.StartListening(async (_, r) =>
        {
            // The callback yields first, checking that an asynchronous handler still delivers its
            // result.
            await Task.Yield();
            received.TrySetResult(Encoding.UTF8.GetString(r.Buffer));
        }, again.Token);
        await SendAsync(port, "again");

        Assert.Equal("again", await Within(received.Task));
        await StopAsync(again, relistening);
    }
}
