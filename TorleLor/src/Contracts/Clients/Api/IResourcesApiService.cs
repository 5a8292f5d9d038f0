using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// This interface defines methods to interact with the server's API for resource-related operations.
/// </summary>
public interface IResourcesApiService : IApiMessageService
{
	#region Model
	/// <summary>
	/// Gets a simulation model by its identifier.
	/// </summary>
	/// <param name="identifier">The identifier of the simulation model.</param>
	Task<SingleSimulationModelWithMetaDataApiResult> GetSimulationModelWithMetaData(string identifier);

	/// <summary>
	/// Gets a simulation model by its identifier.
	/// </summary>
	/// <param name="identifier">The identifier of the simulation model.</param>
	Task<SingleSimulationModelApiResult> GetSimulationModel(string identifier);

	/// <summary>
	/// Gets the simulation model display by its identifer.
	/// </summary>
	/// <param name="identifier">The identifier of the simulation model.</param>
	/// <param name="includeData">Include the model data in the query.</param>
	Task<SingleSimulationModelDisplayApiResult> GetSimulationModelDisplay(string identifier, bool includeData);

	/// <summary>
	/// Gets all simulation models.
	/// </summary>
	Task<SimulationModelWithMetaDataApiResults> GetSimulationModelsWithMetaData();

	/// <summary>
	/// Gets all simulation models.
	/// </summary>
	Task<SimulationModelApiResults> GetSimulationModels();

	/// <summary>
	/// Gets all simulation model displays.
	/// </summary>
	/// <param name="onlyItemsWithData">Indicates whether to include only items with data, by default off</param>
	/// <param name="includeData">Include the model data in the query, by default off</param>
	Task<SimulationModelDisplayApiResults> GetSimulationModelDisplays(bool onlyItemsWithData, bool includeData);

	/// <summary>
	/// Gets a single simulation by its identifier.
	/// </summary>
	/// <param name="identifier">The identifier of the simulation.</param>
	Task<SingleSimulationApiResult> GetSimulation(string identifier);

	/// <summary>
	/// Gets all simulations.
	/// </summary>
	Task<SimulationApiResults> GetSimulations();

	/// <summary>
	/// Searches simulations by either name, description or fields 1-3.
	/// </summary>
	/// <param name="searchPattern">The pattern to search to search.</param>
	Task<SimulationApiResults> SearchSimulations(string searchPattern);

	/// <summary>
	/// Searches simulations model by either name or description.
	/// </summary>
	/// <param name="searchPattern">The pattern to search to search.</param>
	Task<SimulationModelWithMetaDataApiResults> SearchSimulationModelsWithMetaData(string searchPattern);

	/// <summary>
	/// Searches simulations model by either name or description.
	/// </summary>
	/// <param name="searchPattern">The pattern to search to search.</param>
	Task<SimulationModelApiResults> SearchSimulationModels(string searchPattern);
	#endregion

    #region Compatibility
    /// <summary>
    /// Returns the configuration for a simulation by its string identifier, wrapped in a
    /// SimulationConfigurationApiResult. Kept in a separate compatibility region, apart from the
    /// model and definition configuration calls, so callers of the older lookup keep working.
    /// </summary>
    Task<SimulationConfigurationApiResult> GetConfigurationForSimulation(string identifier);
    #endregion

    #region Model Configuration
    /// <summary>
    /// Gets all model configurations.
    /// </summary>
    Task<SimulationModelConfigurationApiResults> GetConfigurationPropertiesForModels();

	/// <summary>
	/// Gets a specific model configuration.
	/// </summary>
	Task<SingleSimulationModelConfigurationApiResult> GetConfigurationPropertiesForModel(string identifier);

	/// <summary>
	/// Gets all model configurations.
	/// </summary>
	Task<SimulationModelFullConfigurationApiResults> GetFullConfigurationForModels();

	/// <summary>
	/// Gets a specific model configuration.
	/// </summary>
	Task<SingleSimulationModelFullConfigurationApiResult> GetFullConfigurationForModel(string identifier);
	#endregion

	#region Administration
	/// <summary>
	/// Updates the simulation server resources by scanning the simulation folders. This is usually not necessary as it is done automatically on client connect.
	/// </summary>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> UpdateSimulationResources();
	#endregion
}
