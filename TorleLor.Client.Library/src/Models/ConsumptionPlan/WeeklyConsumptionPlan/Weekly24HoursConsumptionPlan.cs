using TorleLor.Shared.Enums;
using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;

/// <summary>
/// A weekly plan with 24 hourly values per day: the average weekly demand is split over the days by
/// the day-of-week baseline, and each day's demand over its hours by the daily baseline.
/// </summary>
/// <param name="dayOfWeekBaseLine">Splits the weekly demand into one value per day, indexed by <see cref="DayOfWeek"/>.</param>
/// <param name="dailyBaseLine">Gives the share of a day's demand for the hour of a time.</param>
public class Weekly24HoursConsumptionPlan(IDayOfWeekBaseLine dayOfWeekBaseLine, IDailyBaseLine dailyBaseLine) : IWeeklyConsumptionPlan
{
    /// <summary>
    /// The demand per day, indexed by <see cref="DayOfWeek"/>; all zero until values are generated.
    /// </summary>
    private double[] _DailyDemand = new double[7];

    public ConsumptionPlanBaseType Type => ConsumptionPlanBaseType.Weekly24Hours;

    public void GenerateValues(double averageWeeklyDemand)
    {
        _DailyDemand = dayOfWeekBaseLine.ApplyToWeeklyDemand(averageWeeklyDemand);
    }

    /// <summary>
    /// Returns the demand in kWh for the hour that contains the given time.
    /// </summary>
    public double GetValue(DateTime dateTime)
        => _DailyDemand[(int)dateTime.DayOfWeek] * dailyBaseLine.GetValue(dateTime);
}
