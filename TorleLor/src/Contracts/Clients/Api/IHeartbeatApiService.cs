using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for managing api heartbeat.
/// </summary>
public interface IHeartbeatApiService : IApiMessageService
{
	/// <summary>
	/// Checks the heartbeat of the API.
	/// </summary>
	/// <returns>The result with the code and instance.</returns>
	Task<RequestApiResult> CheckHeartbeat();

	/// <summary>
	/// Retrieves the current configuration from the API.
	/// </summary>
	/// <returns>A task that represents the asynchronous operation.</returns>
	Task<ApiConfigurationResult> GetCurrentConfiguration();

	/// <summary>
	/// Retrieves health status of the API
	/// </summary>
	/// <returns>A task that represents the asynchronous operation.</returns>
	Task<ApiHealthStatusResult> GetApiHealthStatus();
}
