/*
 * Names the views the client can show. None is value zero, which is the default when no view is
 * chosen.
 */
namespace TorleLor.Client.Library.Enums
{
    public enum ViewModelKind
    {
        None,
        StartUp,
        SimulationCreation,
        SimulationSelection,
        SimulationEditor,
        SimulationConfiguration,
        SimulationStatus,
        SimulationResults,
        Definitions,
        Models,
        DataSources,
        ConsumptionPlans,
        Workflows,
        HelpAndManuals,
        Feedback,
        Images
    }
}
