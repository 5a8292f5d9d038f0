using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for handling data source-related API operations.
/// </summary>
public interface IDataSourcesApiService : IApiMessageService
{
	/// <summary>
	/// Gets all data readers from the API.
	/// </summary>
	/// <returns>The data readers and a result message.</returns>
	Task<DataReaderApiResults> GetAllDataReader();

	/// <summary>
	/// Retrieves a data reader by its identifier.
	/// </summary>
	/// <param name="identifier">The identifier of the data reader.</param>
	/// <returns>The data source and a result message.</returns>
	Task<SingleDataReaderApiResult> GetDataReaderByIdentifier(Guid identifier);

	/// <summary>
	/// Posts the data reader and returns the result.
	/// </summary>
	/// <param name="entry">The data source entry to be posted.</param>
	/// <returns>The result of the request operation.</returns>
	Task<RequestApiResult> UpsertDataReader(DataReaderForCreationDto entry);

	/// <summary>
	/// Deletes a data reader by its identifier.
	/// </summary>
	/// <param name="identifier">The identifier of the data reader to delete.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> Delete(Guid identifier);

	/// <summary>
	/// Deletes all data readers.
	/// </summary>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<AuthorizedRequestApiResult> DeleteAll();

	/// <summary>
	/// Retrieves a data reader by its identifier with the parsed file data.
	/// </summary>
	/// <param name="identifier">The identifier of the data reader.</param>
	/// <returns>Either the data reader with the file data, or an error.</returns>
	Task<DataReaderWithDataApiResult> GetDataReaderWithData(Guid identifier);
}
