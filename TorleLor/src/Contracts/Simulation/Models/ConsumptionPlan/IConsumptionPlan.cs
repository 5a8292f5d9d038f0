using TorleLor.Shared.Enums;

namespace TorleLor.Contracts.Simulation.Models.ConsumptionPlan;

/// <summary>
/// Defines a common contract for all consumption plans.
/// A consumption plan provides the current input value based on time ("HourlyDemand [kWh]")
/// and knows its own type.
/// </summary>
public interface IConsumptionPlan
{
	/// <summary>
	/// The type of the consumption plan.
	/// This is intentionally immutable and set during construction.
	/// </summary>
	ConsumptionPlanBaseType Type { get; }

	/// <summary>
	/// Returns the hourly demand at the specified time point.
	/// </summary>
	/// <param name="dateTime">The current simulation time.</param>
	/// <returns>The hourly demand in kWh.</returns>
	double GetValue(DateTime dateTime);
}
