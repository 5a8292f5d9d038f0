using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using System.ComponentModel;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for the simulation API service.
/// </summary>
public interface ISimulationApiService : INotifyPropertyChanged
{
	/// <summary>
	/// Event that is raised when the status of the API is changed.
	/// </summary>
	event EventHandler<ApiStatus>? StatusChanged;

	/// <summary>
	/// Gets the current status of the API.
	/// </summary>
	ApiStatus CurrentStatus { get; }

	/// <summary>
	///  Flag if the service has been disabled by the user.
	/// </summary>
	bool IsDisabled { get; }

	/// <summary>
	/// Gets the last heartbeat from the server instance.
	/// </summary>
	DateTime LastHeartbeat { get; }

	/// <summary>
	/// Gets the time the server instance has been running since.
	/// </summary>
	DateTime RunningSince { get; }

	/// <summary>
	/// Gets a value indicating whether the service is healthy.
	/// </summary>
	bool IsHealthy { get; }

	/// <summary>
	/// Gets the current issues of the Api Server
	/// </summary>
	List<ApiIssueDto> CurrentIssues { get; }

	/// <summary>
	/// Gets the control API service.
	/// </summary>
	IControlApiService Controls { get; }

	/// <summary>
	/// Gets the data sources API service.
	/// </summary>
	IDataSourcesApiService DataSources { get; }

	/// <summary>
	/// Gets the image API service.
	/// </summary>
	IImageApiService Images { get; }

	/// <summary>
	/// Gets the simulation definition API service.
	/// </summary>
	ISimulationDefinitionApiService SimulationDefinitions { get; }

	/// <summary>
	/// Gets the result API service.
	/// </summary>
	IResultApiService Results { get; }

	/// <summary>
	/// Gets the resources API service.
	/// </summary>
	IResourcesApiService Resources { get; }

	/// <summary>
	/// Gets the definition config API service.
	/// </summary>
	IDefinitionConfigApiService DefinitionConfigs { get; }

	/// <summary>
	/// Gets the model config API service.
	/// </summary>
	IModelConfigApiService ModelConfigs { get; }

	/// <summary>
	/// Gets the editor pages API service.
	/// </summary>
	IEditorPageApiService EditorPages { get; }

	/// <summary>
	/// Gets the editor page history API service.
	/// </summary>
	IEditorPageHistoryApiService EditorPageHistory { get; }

	/// <summary>
	/// Gets the heartbeat API service.
	/// </summary>
	IHeartbeatApiService Heartbeat { get; }

	/// <summary>
	/// Gets the authentication API service.
	/// </summary>
	IAuthenticationApiService Authentication { get; }

	/// <summary>
	/// Gets the backup API service.
	/// </summary>
	IBackupApiService Backup { get; }

	/// <summary>
	/// Gets the feedback API service.
	/// </summary>
	IFeedbackApiService Feedback { get; }

	/// <summary>
	/// Updates the HttpClient with the new API settings, such as URL and port.
	/// </summary>
	void UpdateHttpClientAddress();

	/// <summary>
	/// Updates the HttpClient with the new API settings, such as URL and port.
	/// </summary>
	void UpdateHttpClientAddress(string url, int port);

	/// <summary>
	/// Checks the status of the API with a delay.
	/// </summary>
	/// <param name="secondsDelay">The delay in seconds before checking the status.</param>
	/// <param name="checkHealth">Decides if health information should be updated as well.</param>
	/// <returns>The status of the API.</returns>
	Task<ApiStatus> CheckStatusWithDelay(int secondsDelay = 3, bool checkHealth = true);

	/// <summary>
	/// Checks the status of the API.
	/// </summary>
	/// <param name="forceHeartbeat">Indicates whether to force a heartbeat check.</param>
	/// <param name="checkHealth">Decides if health information should be updated as well.</param>
	/// <returns>The status of the API.</returns>
	Task<ApiStatus> CheckStatus(bool forceHeartbeat = false, bool checkHealth = true);

	/// <summary>
	/// Checks the status of the API.
	/// </summary>
	/// <returns>The health status of the current API service.</returns>
	Task<bool> CheckHealth();

	/// <summary>
	/// Enables the API.
	/// </summary>
	/// <param name="checkStatus">Flag if the status should be checked after enabling the API.</param>
	/// <param name="checkHealth">Decides if health information should be updated as well.</param>
	/// <returns>The status of the API.</returns>
	Task<ApiStatus> EnableApi(bool checkStatus = true, bool checkHealth = true);

	/// <summary>
	/// Disables the API.
	/// </summary>
	void DisableApi();
}
