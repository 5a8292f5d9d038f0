/*
 * Receives UDP datagrams on a bound address and port and hands each one to a callback until the
 * token is cancelled. Both StartListening overloads share one flag, checked and set under a lock,
 * so only one loop runs per instance; a second call returns at once. Each loop opens its own
 * socket through GetClient and disposes it when the loop ends. UdpListenerData bundles a listener,
 * a sender and text data.
 */
using System.Net;
using System.Net.Sockets;

namespace SiMon_Common.Web;

public class UdpListener(IPAddress ip, int port = 18978)
{

	private readonly IPAddress _ListenerIP = ip;
	private readonly int _ListenPort = port;

	public string ListenerInfo => $"{_ListenerIP}:{_ListenPort}";

	private bool _CurrentlyActive;
	private readonly object _Lock = new();

	public async Task StartListening(Action<UdpListener, UdpReceiveResult>? callback, CancellationToken token)
	{
		lock (_Lock)
		{
			if (_CurrentlyActive) return;
			_CurrentlyActive = true;
		}

		try
		{
			using var client = GetClient();
			while (!token.IsCancellationRequested)
			{
				// On cancellation ReceiveAsync throws OperationCanceledException, which reaches
				// the caller after finally has reset the flag.
				UdpReceiveResult receivedData = await client.ReceiveAsync(token);

				callback?.Invoke(this, receivedData);
			}
		}
		finally
		{
			_CurrentlyActive = false;
		}
	}

	public async Task StartListening(Func<UdpListener, UdpReceiveResult, Task>? asyncCallback, CancellationToken token)
	{
		lock (_Lock)
		{
			if (_CurrentlyActive) return;
			_CurrentlyActive = true;
		}

		UdpClient? client = null;
		try
		{
			client = GetClient();
			while (!token.IsCancellationRequested)
			{
				var receivedData = await client.ReceiveAsync(token);

				if (asyncCallback != null) await asyncCallback.Invoke(this, receivedData);
			}
		}
		finally
		{
			_CurrentlyActive = false;
			client?.Dispose();
		}
	}

	private UdpClient GetClient()
	{
		var listener = new UdpClient();
		try
		{
			// ReuseAddress lets other sockets bind the same port, so several listeners can share the
			// broadcast port.
			listener.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Client.ReceiveBufferSize = 500000;
			listener.Client.Bind(new IPEndPoint(_ListenerIP, _ListenPort));
			listener.EnableBroadcast = true;
			return listener;
		}
		catch
		{
			listener.Dispose();
			throw;
		}
	}
}

public class UdpListenerData(UdpListener listener, IPEndPoint sender, string data)
{
	public UdpListener Listener { get; } = listener;
	public IPEndPoint Sender { get; } = sender;
	public string Data { get; } = data;
}
