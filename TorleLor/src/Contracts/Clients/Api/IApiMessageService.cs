namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for sending HTTP messages.
/// </summary>
public interface IApiMessageService
{
	/// <summary>
	/// Saves a new HttpClient. The existing one must be disposed separately.
	/// </summary>
	/// <param name="client">What the message service should change to.</param>
	void ChangeClient(HttpClient client);
}
