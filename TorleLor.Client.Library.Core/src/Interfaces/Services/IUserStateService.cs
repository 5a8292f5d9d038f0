/*
 * Declares the user session contract: login status, the current user, the selected simulation and
 * its active configuration, with events that report changes. SelectActiveSimulation and
 * SelectActiveConfigurationForSimulation set the selection, and the two Reset methods clear it.
 * ConfigurationStorage exposes an IDefinitionConfigurationManager.
 */
using TorleLor.Client.Library.EventArguments;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Shared.DTO;
namespace TorleLor.Client.Library.Interfaces.Services
{
    /// <summary>
    /// Represents the application state of the user, indicating whether a user is currently logged in to the application.
    /// State management should be the exclusive domain of this service.
    /// </summary>
    public interface IUserStateService
    {
        event EventHandler StatusChanged;
        event EventHandler<SimulationSelectionEventArgs> ActiveSimulationChanged;
        /// <summary>
        /// Uses the same SimulationSelectionEventArgs type as ActiveSimulationChanged.
        /// </summary>
        event EventHandler<SimulationSelectionEventArgs> ActiveConfigurationChanged;
        bool IsUserLoggedIn { get; }
        ClientUser CurrentUser { get; }
        bool IsSimulationSelected { get; }
        Guid SelectedSimulationId { get; }
        SimulationInfo SelectedSimulation { get; }
        bool IsConfigurationSelected { get; }
        string ConfigurationIdentifier { get; }
        SimulationConfigurationDto Configuration { get; }
        Guid ConfigurationId { get; }
        IDefinitionConfigurationManager ConfigurationStorage { get; }
        void SelectActiveSimulation(SimulationInfo simulation);
        /// <summary>
        /// Takes the simulation together with the configuration DTO, so both are supplied in one
        /// call.
        /// </summary>
        void SelectActiveConfigurationForSimulation(SimulationInfo simulation, SimulationConfigurationDto configurationDto);
        void UpdateCurrentConfiguration(SimulationConfigurationDto definitionConfiguration);
        SimulationConfigurationDto BuildDefinitionConfiguration();
        /// <summary>
        /// This overload takes an explicit Guid and identifier string, the same types as
        /// ConfigurationId and ConfigurationIdentifier.
        /// </summary>
        SimulationConfigurationDto BuildDefinitionConfiguration(Guid configId, string identifier);
        void ResetActiveSimulation();
        void ResetActiveConfiguration();
    }
}
