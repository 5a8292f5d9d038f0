using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;

namespace TorleLor.SimulationModels.ConsumptionPlan;

/// <summary>
/// Builds a concrete <see cref="IConsumptionPlan"/> instance based on its type.
/// </summary>
public interface IConsumptionPlanFactory
{
	/// <summary>
	/// Builds a new consumption plan.
	/// </summary>
	IConsumptionPlan Build();

	/// <summary>
	/// Gets whether this factory is responsible for the given type.
	/// </summary>
	bool AppliesTo(ConsumptionPlanType type);
}
