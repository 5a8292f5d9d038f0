/*
 * Declares a holder for one simulation definition's configuration. It carries the DTO, an
 * observable list of ModelConfiguration objects, and timing and location settings. It also offers
 * operations to sync from a DTO, rebuild model DTOs, check or revert unsaved changes, and clean
 * up.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
namespace TorleLor.Client.Library.Services
{
    public interface IDefinitionConfigurationManager
    {
        SimulationInfo SimulationDefinition { get; }
        SimulationConfigurationDto Configuration { get; }
        ObservableCollection<ModelConfiguration> ModelConfigurations { get; }
        bool IsDefault { get; set; }
        DateTime SimulationStartTime { get; set; }
        DateTime SimulationEndTime { get; set; }
        GeoCoordinate GeoCoordinate { get; set; }
        void SynchronizeConfigurationItems(SimulationConfigurationDto dto);
        List<ModelConfigurationDto> BuildModelConfigurations();
        /// <summary>
        /// NotNullWhen(true) tells the compiler that configuration is non-null whenever the method
        /// returns true, so callers need no null check on success.
        /// </summary>
        bool TryFindConfiguration(string name, [NotNullWhen(true)] out ModelConfiguration? configuration);
        bool HasUnsavedChanges();
        void CleanUp();
        void RevertUnsavedChanges();
    }
}
