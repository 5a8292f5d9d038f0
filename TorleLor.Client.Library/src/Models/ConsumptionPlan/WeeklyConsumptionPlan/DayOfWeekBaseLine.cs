using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;

/// <summary>
/// Weights the days of a week; a day's share of the weekly demand is its weight divided by the sum
/// of all weights.
/// </summary>
/// <param name="dayFactors">Seven weights, indexed by <see cref="DayOfWeek"/> (Sunday first).</param>
public class DayOfWeekBaseLine(double[] dayFactors) : IDayOfWeekBaseLine
{
    /// <summary>
    /// Returns the share of the weekly demand for the day of the given time.
    /// </summary>
    public double GetValue(DateTime dateTime) => dayFactors[(int)dateTime.DayOfWeek] / dayFactors.Sum();

    /// <summary>
    /// Returns seven values, indexed by <see cref="DayOfWeek"/>, that add up to the weekly demand.
    /// </summary>
    public double[] ApplyToWeeklyDemand(double weeklyDemand)
        => dayFactors.Select(factor => weeklyDemand * factor / dayFactors.Sum()).ToArray();
}
