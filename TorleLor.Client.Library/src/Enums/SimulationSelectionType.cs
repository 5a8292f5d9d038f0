/*
 * Says whether a simulation is newly created or picked from existing ones.
 */
namespace TorleLor.Client.Library.Enums
{
    public enum SimulationSelectionType
    {
        Create,
        SelectFromExisting
    }
}
