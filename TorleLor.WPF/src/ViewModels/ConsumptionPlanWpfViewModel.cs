using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels;

/// <summary>
/// Offers the plan types of the base as a view the plan selection binds to.
/// </summary>
public partial class ConsumptionPlanWpfViewModel : ConsumptionPlanViewModel
{
    [ObservableProperty]
    ICollectionView availableConsumptionPlansView;

    public ConsumptionPlanWpfViewModel(IServiceProvider serviceProvider, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) : base(serviceProvider, apiService, settingsService, communicationService)
    {
        AvailableConsumptionPlansView = CollectionViewSource.GetDefaultView(_AvailableConsumptionPlans);
    }

    /// <summary>
    /// The list is not observable, so the view is refreshed whenever the base reports a change.
    /// </summary>
    protected override void AvailableConsumptionPlansUpdated()
    {
        base.AvailableConsumptionPlansUpdated();
        AvailableConsumptionPlansView?.Refresh();
    }
}
