/*
 * Presents the base DisplayValues through a WPF collection view. The view hides every value
 * flagged as filtered above or below a threshold. After each results update the view is fetched
 * again from DisplayValues and its filter is set again. This keeps the filter in place if
 * DisplayValues now refers to a different collection, whose default view would start without a
 * filter. The dispatcher service is forwarded to the base and also kept in a field.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels
{

    public partial class SimulationResultsCalculationWpfViewModel : SimulationResultsCalculationViewModel
    {
        private readonly IDispatcherService _DispatcherService;

        [ObservableProperty]
        private ICollectionView _ResultsView;

        public SimulationResultsCalculationWpfViewModel(ISimulationApiService apiService,
            ISimulationResourceCacheService resourceCacheService,
            ISimulationResultCache simulationResultCache,
            IDispatcherService dispatcherService,
            IClientCommunicationService communicationService,
            ISettingsService settingsService,
            ILoggingManager logger) :
            base(apiService, resourceCacheService, simulationResultCache, communicationService,
                settingsService, logger, dispatcherService)
        {
            _DispatcherService = dispatcherService;

            ResultsView = CollectionViewSource.GetDefaultView(DisplayValues);
            // Every item is cast to ValueDisplay, so any other item type throws. A value stays
            // visible only when neither of its filter flags is set.
            ResultsView.Filter = new Predicate<object>(item => !((Client.Library.ViewModels.ValueDisplay)item).GreaterThanFiltered && !((Client.Library.ViewModels.ValueDisplay)item).LessThanFiltered);
            ResultsView.Refresh();
        }

        protected override async Task OnResultsUpdated()
        {
            await base.OnResultsUpdated();

            // For an unchanged collection GetDefaultView returns the same view, so setting the
            // filter again does no harm. For a new collection this step is what applies the
            // filter.
            ResultsView = CollectionViewSource.GetDefaultView(DisplayValues);
            ResultsView.Filter = new Predicate<object>(item => !((Client.Library.ViewModels.ValueDisplay)item).GreaterThanFiltered && !((Client.Library.ViewModels.ValueDisplay)item).LessThanFiltered);
            ResultsView.Refresh();
        }
    }
}
