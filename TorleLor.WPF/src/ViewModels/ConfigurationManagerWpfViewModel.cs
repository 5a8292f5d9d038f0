using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.ViewModels;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.WPF.ViewModels;

/// <summary>
/// Shows the configurations through a view that the base's string filter narrows.
/// </summary>
public partial class ConfigurationManagerWpfViewModel : ConfigurationManagerViewModel
{
    [ObservableProperty]
    ICollectionView simulationConfigurationView;

    public ConfigurationManagerWpfViewModel(IConfigurationManagerServiceManager serviceManager) : base(serviceManager)
    {
        // The default view is shared by every binding to SimulationConfigurations, so the filter
        // applies to all of them.
        SimulationConfigurationView = CollectionViewSource.GetDefaultView(SimulationConfigurations);
        SimulationConfigurationView.Filter = IsConfigurationVisible;
    }

    /// <summary>
    /// Called by the base when the filter text changes; the view re-runs the filter.
    /// </summary>
    protected override void OnConfigurationsUpdated()
    {
        base.OnConfigurationsUpdated();
        SimulationConfigurationView?.Refresh();
    }
}
