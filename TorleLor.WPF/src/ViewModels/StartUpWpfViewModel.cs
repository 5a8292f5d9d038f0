/*
 * Presents the base RecentProjects through a WPF collection view sorted by LastUpdate, most recent
 * first. The view is filtered by RecentProjectsStringFilter. A project stays visible when its
 * simulation name or its configuration name contains the filter text, ignoring case. Changing the
 * filter refreshes the view because the predicate only reads the text when the view re-evaluates.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.ComponentModel;
using System.Windows.Data;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Client.Library.Models;
using CommunityToolkit.Mvvm.Input;

namespace TorleLor.WPF.ViewModels
{
    public partial class StartUpWpfViewModel : StartUpViewModel
    {
        [ObservableProperty]
        private ICollectionView _RecentProjectsView;

        [ObservableProperty]
        private string _RecentProjectsStringFilter = string.Empty;

        public StartUpWpfViewModel(IStorageService storageService,
            ISimulationApiService apiService,
            ISimulationResourceCacheService simulationResourceCache,
            ISettingsService settingsService,
            IClientCommunicationService communicationService) :
            base(storageService, apiService, simulationResourceCache, settingsService, communicationService)
        {
            RecentProjectsView = System.Windows.Data.CollectionViewSource.GetDefaultView(RecentProjects);
            RecentProjectsView.SortDescriptions.Add(new System.ComponentModel.SortDescription("LastUpdate", System.ComponentModel.ListSortDirection.Descending));

            RecentProjectsView.Filter = new Predicate<object>(FilterRecentProjects);
        }

        /// <summary>
        /// Example: the filter "pump" keeps a project whose configuration name is "Pump Test", even
        /// if its simulation name does not match.
        /// </summary>
        private bool FilterRecentProjects(object item)
        {
            // Any item that is not a RecentProject is excluded from the view.
            if (item is not RecentProject vm)
                return false;

            string filter = RecentProjectsStringFilter;

            // An empty or whitespace-only filter shows every recent project.
            if (string.IsNullOrWhiteSpace(filter)) return true;

            if (vm.SimulationName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;

            if (vm.ConfigurationName.Contains(filter, StringComparison.InvariantCultureIgnoreCase)) return true;

            return false;
        }

        /// <summary>
        /// This uses RecentProjectsView without a null check. It relies on the constructor having
        /// created the view before any filter change.
        /// </summary>
        partial void OnRecentProjectsStringFilterChanged(string value)
        {
            RecentProjectsView.Refresh();
        }

    }
}
