using TorleLor.Contracts.Simulation.Models.ConsumptionPlan;
using TorleLor.Shared.Enums;
using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;

/// <summary>
/// Builds the typical fixed weekly plan with 24 hours per day. Every day of the week and every hour
/// of a day carries the same weight, so the weekly demand is spread evenly.
/// </summary>
public class TypicalFixedWeekly24HoursPlanFactory : IConsumptionPlanFactory
{
    public bool AppliesTo(ConsumptionPlanType type) => type == ConsumptionPlanType.TypicalFixedWeekly24Hours;

    public IConsumptionPlan Build()
        => new Weekly24HoursConsumptionPlan(
            new DayOfWeekBaseLine(Enumerable.Repeat(1d, 7).ToArray()),
            new DailyBaseLine(new DailyBaseLineConfiguration(Enumerable.Repeat(1d, 24).ToArray())));
}
