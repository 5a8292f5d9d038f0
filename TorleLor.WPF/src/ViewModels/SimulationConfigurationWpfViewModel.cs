/*
 * Adds WPF-specific state to the shared simulation configuration view model: the full definition
 * DTO loaded from the API, a read-only workspace manager built from editor services, and a map
 * picker for the geo coordinate. Each time the base refreshes local configuration parameters, the
 * current definition's ID is used to fetch the DTO asynchronously. The map command sends a message
 * that carries a callback command. When the dialog invokes that callback, the coordinate is
 * replaced with the chosen longitude and latitude and keeps its ID.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using HandyControl.Controls;
using OneOf.Types;
using SiMon_Classes;
using SiMon_Common;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Modules;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace TorleLor.WPF.ViewModels
{
    public partial class SimulationConfigurationWpfViewModel : SimulationConfigurationViewModel
    {
        /// <summary>
        /// Assigned only after a successful lookup. A failed or empty lookup leaves the previous
        /// value in place, so it can still describe an earlier definition.
        /// </summary>
        [ObservableProperty]
        private Shared.DTO.SimulationDefinitionDTO _DefinitionDTO;

        /// <summary>
        /// Built once in the constructor and shares this view model's Messenger with the editor
        /// services it wraps.
        /// </summary>
        [ObservableProperty]
        private ReadOnlyWorkspaceManager _ReadOnlyWorkspaceManager;

        public SimulationConfigurationWpfViewModel(IStartSimulationService startSimulationService,
            IModelConfigurationStorageService modelConfigurationStorageService,
            IStorageService storageService,
            IUserStateService userStateService,
            ISimulationResourceCacheService resourceCacheService,
            IModelConfigurationBuilder modelConfigurationBuilder,
            ILoggingManager loggingManager,
            IDefinitionConfigurationService definitionConfigurationService,
            ISimulationApiService apiService,
            ISettingsService settingsService,
            IClientCommunicationService communicationService,
            ICacheService cacheService,
            IEditorItemServiceManager editorItemServiceManager,
            IPageService apiPageService,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            IImageHandlerService imageHandlerService,
            clsCacheBase editorCache) :
            base(startSimulationService,
                storageService,
                userStateService,
                resourceCacheService,
                modelConfigurationBuilder,
                loggingManager,
                definitionConfigurationService,
                apiService,
                settingsService,
                communicationService)
        {
            // The base constructor has already run at this point, so the inherited Messenger is
            // available to pass on.
            ReadOnlyWorkspaceManager = new ReadOnlyWorkspaceManager(editorItemServiceManager,
                apiPageService,
                cacheService,
                Messenger,
                configuration,
                imageHandlerService,
                editorCache);
        }

        /// <summary>
        /// Because this is async void, callers resume before the DTO request completes, and
        /// DefinitionDTO changes later.
        /// </summary>
        protected override async void UpdateLocalConfigParameters()
        {
            base.UpdateLocalConfigParameters();

            if (CurrentDefinition != null)
            {
                // Without a current definition there is no ID to look up, and DefinitionDTO keeps
                // its old value.
                await TrySetSimulationDTO(CurrentDefinition);
            }
        }

        private async Task TrySetSimulationDTO(SimulationInfo simulationInfo)
        {
            var result = await ApiService.SimulationDefinitions.GetSimulationDefinitionByID(simulationInfo.SimulationId, true);

            // The result is a OneOf and only its first case is treated as success. Every other
            // case is ignored without changing any state.
            if (result.IsT0)
            {
                var simulation = result.AsT0.Value;

                if (simulation != null)
                {
                    DefinitionDTO = simulation;
                }
            }
        }

        public void TrySelectModelByIdentifier(string identifier)
        {
            // Instance IDs carry a "model_" prefix, so identifier "42" matches "model_42". If
            // nothing matches, FirstOrDefault clears the selection to null.
            SelectedModelConfiguration = ModelConfigurations.Where(x => x.InstanceId == $"model_{identifier}").FirstOrDefault();
        }

        [RelayCommand]
        private void OpenMap()
        {
            // The dialog receives this command instead of a direct reference, so the chosen point
            // comes back through SetLonLatFromDialog.
            RelayCommand<(double Lon, double Lat)> c = new RelayCommand<(double Lon, double Lat)>(SetLonLatFromDialog);
            // Passes the current coordinate so the dialog can open on the point already
            // configured.
            Messenger.Send(new OpenMapsControlMessage(GeoCoordinate.Longitude, GeoCoordinate.Latitude, false, c));
        }

        [RelayCommand]
        private void SetLonLatFromDialog((double Lon, double Lat) lonLat)
        {
            // Replaces the coordinate with a new instance and keeps the existing ID, rather than
            // editing the current one.
            GeoCoordinate = new Client.Library.Models.GeoCoordinate(GeoCoordinate.ID, lonLat.Lon, lonLat.Lat);
        }
    }
}
