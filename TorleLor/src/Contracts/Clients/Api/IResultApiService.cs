using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Represents an interface for the result API service.
/// </summary>
public interface IResultApiService : IApiMessageService
{
	/// <summary>
	/// Gets the finished simulations from the API by their definition id.
	/// </summary>
	/// <param name="simulationId">The id of the simulation</param>
	/// <returns>The simulation results. Can be empty.</returns>
	Task<FinishedSimulationApiResults> GetFinishedSimulationsForDefinition(Guid simulationId);

	/// <summary>
	/// Gets the latest results from the API by their amount.
	/// </summary>
	/// <param name="amount">The amount of simulations.</param>
	/// <returns>The latest simulation results or an error if not possible.</returns>
	Task<FinishedSimulationApiResults> GetLatestResults(int amount);

	/// <summary>
	/// Gets the finished simulation from the API using the guid.
	/// </summary>
	/// <param name="runnerId">The id of the simulation.</param>
	/// <returns>The simulation result or an error if not possible.</returns>
	Task<FinishedSimulationApiResult> GetResultForRunner(Guid runnerId);

	/// <summary>
	/// Attempts to get monitored results for a specific runner.
	/// </summary>
	/// <param name="runnerID">The unique identifier for the simulation runner.</param>
	/// <returns>The monitored results or an error if not possible.</returns>
	Task<MonitorApiResults> GetMonitoredResults(Guid runnerID);

	/// <summary>
	/// Deletes a finished simulation result by guid.
	/// </summary>
	/// <param name="runnerID">The unique identifier for the simulation runner.</param>
	/// <returns>The amount of results that were deleted.</returns>
	Task<int> DeleteResultById(Guid runnerID);

	/// <summary>
	/// Deletes all finished simulation results.
	/// </summary>
	/// <returns>The amount of results that were deleted.</returns>
	Task<int> DeleteAll();
}
