using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for managing simulation definitions via an API.
/// </summary>
public interface ISimulationDefinitionApiService : IApiMessageService
{
	/// <summary>
	/// Gets all simulation definitions from the API.
	/// </summary>
	/// <returns>The simulation definitions and a result message.</returns>
	Task<SimulationDefinitionEntryApiResults> GetAllSimulationDefinitions();

	/// <summary>
	/// Gets a specific simulation definition from the API.
	/// </summary>
	/// <param name="id">The identifier of the simulation definition.</param>
	/// <param name="loadPages">Flag if the editor pages should be loaded as well.</param>
	/// <returns>The simulation definition and a result message.</returns>
	Task<SingleSimulationDefinitionEntryApiResult> GetSimulationDefinitionByID(Guid id, bool loadPages = false);

	/// <summary>
	/// Creates a new simulation definition on the API.
	/// </summary>
	/// <param name="entry">The new simulation definition that should be added.</param>
	/// <returns>The simulation definition and a result message.</returns>
	Task<SingleSimulationDefinitionEntryApiResult> Create(SimulationDefinitionForCreationDTO entry);

	/// <summary>
	/// Updates an existing simulation definition on the API.
	/// </summary>
	/// <param name="entry">The updated simulation definition.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> Update(SimulationDefinitionForUpdateDTO entry);

	/// <summary>
	/// Deletes a simulation definition identified by its identifier.
	/// </summary>
	/// <param name="id">The identifier of the simulation definition to delete.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> Delete(Guid id);

	/// <summary>
	/// Deletes all simulation definitions on the API.
	/// </summary>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> DeleteAll();
}
