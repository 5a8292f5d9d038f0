using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Client.Library.Models;

/// <summary>
/// Contains all current status items.
/// </summary>
public partial class AllSimulationStatusItems : ObservableObject
{
    /// <summary>
    /// List of items.
    /// </summary>
    [ObservableProperty]
    private List<SimulationStatusEntry> _Items = [];
}
