using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.ComponentModel;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for managing model configurations.
/// </summary>
public interface IModelConfigApiService : IApiMessageService, INotifyPropertyChanged
{
	/// <summary>
	/// Gets all configurations for all models.
	/// </summary>
	/// <returns>All configurations with a result message.</returns>
	Task<ModelConfigsApiResult> GetConfigsForAllModels();

	/// <summary>
	/// Gets all configurations for a specific id from the API.
	/// </summary>
	/// <param name="id">The identifier of the model.</param>
	/// <returns>The model configurations with a result message.</returns>
	Task<ModelConfigsApiResult> GetConfigsForModel(Guid id);

	/// <summary>
	/// Creates or updates a new configuration for a specific id.
	/// </summary>
	/// <param name="dto">The configuration entity data transfer object.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> Upsert(ModelConfigurationDto dto);

	/// <summary>
	/// Deletes the configuration for a specific id.
	/// </summary>
	/// <param name="id">The identifier of the model.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> Delete(Guid id);

	/// <summary>
	/// Deletes all configs that are linked to a each simulation model that uses the given id.
	/// </summary>
	/// <param name="id">The identifier by which to delete the model configurations.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> DeleteAllModelTemplatesForModelID(Guid id);
}
