/*
 * Exposes the base Definitions collection through a WPF collection view filtered by free text in
 * StringFilter. A definition stays visible when its name or description contains the text,
 * ignoring case. The view is refreshed when the filter text changes and after the base rebuilds
 * the collection. Without those refreshes the predicate would not run again and the list would go
 * stale.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HandyControl.Controls;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels
{
    public partial class SimulationRequestWpfViewModel : SimulationRequestViewModel
    {
        [ObservableProperty]
        private ICollectionView _DefinitionsView;

        [ObservableProperty]
        private string _StringFilter = string.Empty;

        public SimulationRequestWpfViewModel(IModelConfigurationBuilder modelConfigurationBuilder, 
            ISimulationResourceCacheService resourceCacheService,
            ISettingsService settingsService,
            ISimulationApiService apiService,
            ILoggingManager logger,
            IClientCommunicationService communicationService) : base(modelConfigurationBuilder, resourceCacheService, settingsService, apiService, logger, communicationService)
        {
            DefinitionsView = CollectionViewSource.GetDefaultView(Definitions);
            DefinitionsView.Filter = new Predicate<object>(DefinitionsFilter);
        }

        /// <summary>
        /// Example: the filter "flow" keeps a definition named "Airflow Test" because the name
        /// matches, even when its description does not.
        /// </summary>
        private bool DefinitionsFilter(object item)
        {
            if (item is not SimulationInfo vm)
                return false;

            string filter = StringFilter;

            // An empty or whitespace-only filter shows every definition.
            if (string.IsNullOrWhiteSpace(filter)) return true;

            var foundInName = vm.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase);
            if (foundInName) return true;

            var foundInDescription = vm.Description.Contains(filter, StringComparison.InvariantCultureIgnoreCase);
            if (foundInDescription) return true;

            return false;
        }

        /// <summary>
        /// The refresh runs after the base update so that the filter applies to the new items.
        /// </summary>
        protected override void UpdateDefinitionCollection()
        {
            base.UpdateDefinitionCollection();
            DefinitionsView?.Refresh();
        }

        partial void OnStringFilterChanged(string value)
        {
            DefinitionsView?.Refresh();
        }
    }
}
