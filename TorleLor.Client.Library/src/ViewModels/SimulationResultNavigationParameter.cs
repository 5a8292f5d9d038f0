/*
 * Carries one finished simulation result in an immutable positional record with value-based
 * equality.
 */
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.ViewModels
{
    public record SimulationResultNavigationParameter(FinishedSimulationResult Result);
}
