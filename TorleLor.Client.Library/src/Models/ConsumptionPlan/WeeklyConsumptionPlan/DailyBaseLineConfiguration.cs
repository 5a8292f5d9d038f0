using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;

/// <summary>
/// A fixed daily profile: one configured value for each hour of the day.
/// </summary>
/// <param name="hourlyValues">24 values, index 0 for 00:00 - 01:00.</param>
public class DailyBaseLineConfiguration(double[] hourlyValues) : IDailyBaseLineConfiguration
{
    public double GetValue(DateTime dateTime) => hourlyValues[dateTime.Hour];
}
