using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Provides methods to control and interact with simulations through an API.
/// </summary>
public interface IControlApiService : IApiMessageService
{
	/// <summary>
	/// Starts the simulation.
	/// </summary>
	/// <param name="simulationId">The ID of the simulation to start.</param>
	/// <param name="arguments">The optional runtime values for the simulation.</param>
	Task<RequestApiResult> StartSimulation(Guid simulationId, SimulationArgumentsDto? arguments = null);

	/// <summary>
	/// Starts multiple simulations using a specific simulation definition ID.
	/// </summary>
	/// <param name="simulationId">The id of the definition to start.</param>
	/// <param name="arguments">The optional runtime values for the simulation.</param>
	/// <returns>Result for the request operation, either successful or an error with the details.</returns>
	Task<RequestApiResult> StartMultipleSimulations(Guid simulationId, SimulationArgumentsDto? arguments = null);

	/// <summary>
	/// Stops the simulation.
	/// </summary>
	/// <param name="runnerID">The ID of the simulation to stop.</param>
	Task<RequestApiResult> StopSimulation(Guid runnerID);

	/// <summary>
	/// Gets the status of a simulation.
	/// </summary>
	/// <param name="runnerID">The ID of the simulation runner.</param>
	Task<CurrentStatusApiResult> GetSimulationStatus(Guid runnerID);

    /// <summary>
	/// Gets the status of all simulations.
	/// </summary>
	Task<AllCurrentStatusApiResult> GetSimulationStatus();
}
