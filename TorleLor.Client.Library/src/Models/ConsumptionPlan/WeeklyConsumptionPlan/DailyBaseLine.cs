using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;

/// <summary>
/// Turns the configured hourly values of a day into shares of the day's demand, so the 24 values
/// of a day add up to one.
/// </summary>
public class DailyBaseLine(IDailyBaseLineConfiguration configuration) : IDailyBaseLine
{
    /// <summary>
    /// Returns the share of the day's demand for the hour that contains the given time.
    /// </summary>
    public double GetValue(DateTime dateTime)
    {
        var day = dateTime.Date;
        var dayTotal = Enumerable.Range(0, 24).Sum(hour => configuration.GetValue(day.AddHours(hour)));

        return configuration.GetValue(day.AddHours(dateTime.Hour)) / dayTotal;
    }
}
