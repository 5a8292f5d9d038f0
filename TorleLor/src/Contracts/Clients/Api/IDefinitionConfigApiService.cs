using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.ComponentModel;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for managing definition configurations via an API.
/// </summary>
public interface IDefinitionConfigApiService : IApiMessageService, INotifyPropertyChanged
{
	/// <summary>
	/// Gets all simulation definition configurations from the API.
	/// </summary>
	/// <returns>The definition configurations with a result message.</returns>
	Task<DefinitionConfigsApiResult> GetConfigsForAllDefinitions();

	/// <summary>
	/// Gets all simulation definition configurations for a given definition from the API.
	/// </summary>
	/// <param name="definitionId">The identifier of the definition.</param>
	/// <returns>The definition configurations with a result message.</returns>
	Task<DefinitionConfigsApiResult> GetConfigsForDefinition(Guid definitionId);

	/// <summary>
	/// Gets a specific simulation definition config from the API using the Guid.
	/// </summary>
	/// <param name="definitionId">The parent identifier of the configuration.</param>
	/// <param name="configId">The identifier of the configuration.</param>
	/// <returns>The definition configuration with a result message.</returns>
	Task<SingleDefinitionConfigApiResult> GetConfigForDefinition(Guid definitionId, Guid configId);

	/// <summary>
	/// Gets a specific simulation definition config from the API using its identifier.
	/// </summary>
	/// <param name="definitionId">The parent identifier of the configuration.</param>
	/// <param name="configIdentifier">The configuration identifier.</param>
	/// <returns>The definition configuration with a result message.</returns>
	Task<SingleDefinitionConfigApiResult> GetConfigForDefinition(Guid definitionId, string configIdentifier);

	/// <summary>
	/// Posts the definition configuration and returns the result.
	/// </summary>
	/// <param name="dto">The data transfer object to be posted.</param>
	/// <returns>The result of the request operation.</returns>
	Task<RequestApiResult> UpsertDefinitionConfiguration(SimulationConfigurationDto dto);

	/// <summary>
	/// Deletes an existing simulation definition config using the identifier.
	/// </summary>
	/// <param name="definitionId">The parent identifier of the configuration.</param>
	/// <param name="identifier">The configuration identifier.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteConfiguration(Guid definitionId, string identifier);

	/// <summary>
	/// Deletes an existing simulation definition config using the identifier.
	/// </summary>
	/// <param name="definitionId">The parent identifier of the configuration.</param>
	/// <param name="configId">The identifier of the configuration.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteConfiguration(Guid definitionId, Guid configId);

	/// <summary>
	/// Deletes an existing simulation definition config using the identifier.
	/// </summary>
	/// <param name="configId">The identifier of the configuration.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteConfiguration(Guid configId);

	/// <summary>
	/// Deletes all definition configurations.
	/// </summary>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteAllConfigurations();

	/// <summary>
	/// Deletes all configurations that are linked to a each simulation model that uses the given id.
	/// </summary>
	/// <param name="simulationID">The identifier by which to delete the model configurations.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteAllConfigurationsForID(Guid simulationID);
}
