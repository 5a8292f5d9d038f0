using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;


namespace TorleLor.SimulationModels.ConsumptionPlan;

/// <summary>
/// This interface defines a consumption plan that will calculate the hourly demand for every hour of a week.
/// </summary>
public interface IWeeklyConsumptionPlan : IConsumptionPlan
{
	/// <summary>
	/// Generates the hourly demand during a week when taking the 
	/// average weekly demand and the daily usage factors into account.
	/// </summary>
	void GenerateValues(double averageWeeklyDemand);
}
