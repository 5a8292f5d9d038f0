/*
 * Declares one parameterless awaitable operation whose bool result reports whether starting a
 * simulation succeeded.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
namespace TorleLor.Client.Library.Services
{
    public interface IStartSimulationService
    {
        Task<bool> StartSimulation();
    }
}
