using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;
using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan;

/// <summary>
/// Builds a consumption plan with the first registered factory that applies to the requested type.
/// </summary>
/// <param name="factories">The available factories, one per supported plan type.</param>
public class ConsumptionPlanStrategy(IEnumerable<IConsumptionPlanFactory> factories) : IConsumptionPlanStrategy
{
    /// <summary>
    /// Returns null when no factory applies to the type, e.g. for <see cref="ConsumptionPlanType.Unknown"/>.
    /// </summary>
    public IConsumptionPlan? GetPlan(ConsumptionPlanType type)
        => factories.FirstOrDefault(factory => factory.AppliesTo(type))?.Build();
}
