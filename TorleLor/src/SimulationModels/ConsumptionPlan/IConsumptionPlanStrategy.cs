using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;

namespace TorleLor.SimulationModels.ConsumptionPlan;

/// <summary>
/// Provides consumption plans for different consumption plan types.
/// Selects the correct implementation at runtime.
/// </summary>
public interface IConsumptionPlanStrategy
{
	/// <summary>
	/// Returns the consumption plan for the given type.
	/// </summary>
	/// <param name="type">The type of consumption plan.</param>
	/// <returns>Corresponding consumption plan implementation.</returns>
	IConsumptionPlan GetPlan(ConsumptionPlanType type);
}
