/*
 * Describes one simulation for binding: an id, name and description defaulting to empty strings,
 * and two flags, each raising change notifications through toolkit-generated properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Client.Library.Models
{
  public partial class SimulationInfo : ObservableObject
  {
    #region - Properties -
    [ObservableProperty]
    private Guid _SimulationId;

    [ObservableProperty]
    private string _Name = string.Empty;

    [ObservableProperty]
    private string _Description = string.Empty;

    [ObservableProperty]
    private bool _IsDynamic;

    [ObservableProperty]
    private bool _IsUserCreated;
    #endregion

    public SimulationInfo() { }
  }
}
