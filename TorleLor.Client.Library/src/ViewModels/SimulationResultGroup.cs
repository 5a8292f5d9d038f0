/*
 * Pairs a group identifier with its finished simulation results as observable properties, so bound
 * views are notified when either is reassigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.ViewModels;


public partial class SimulationResultGroup : ObservableRecipient

{
    [ObservableProperty]
    private Guid _GroupID;

    /// <summary>
    /// Only assigning a new list raises a change notification; adding items to this list in place
    /// does not.
    /// </summary>
    [ObservableProperty]
    private List<FinishedSimulationResult> _Results = [];


    public SimulationResultGroup(Guid groupID, List<FinishedSimulationResult> results)
    {
        GroupID = groupID;
        Results = results;
    }
}
