/*
 * Opens the consumption plan screen and builds plans through its command, checking the flat weekly
 * plan hour by hour and checking that an Unknown type builds nothing. The first test reaches the
 * screen through navigation and relies on the flat weekly type being the default selection. The
 * second test resolves the view model directly from the container.
 */
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.Enums;

namespace TorleLor.Tests.Client;

/// <summary>The consumption plan screen builds a plan of the chosen type from the weekly demand.</summary>
[Collection("Client")]
public class ConsumptionPlanTests
{
    [Fact]
    public async Task BuildConsumptionPlan_FlatWeek_SpreadsTheWeeklyDemandEvenlyOverItsHours()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.ConsumptionPlans);
        var screen = Assert.IsType<ConsumptionPlanViewModel>(main.ActiveViewModel);
        Assert.Equal(ConsumptionPlanType.TypicalFixedWeekly24Hours, screen.SelectedConsumptionPlan);
        screen.AverageWeeklyDemand = 840;

        screen.BuildConsumptionPlanCommand.Execute(null);

        Assert.True(screen.PlanHasBeenCreated);
        var monday = new DateTime(2024, 6, 3);
        // Each of the 168 hours is sampled at its midpoint, away from hour boundaries. 840 / 7 /
        // 24 gives 5.0 per hour, and 168 × 5.0 adds back up to 840.
        var week = Enumerable.Range(0, 7 * 24).Select(hour => screen.ConsumptionPlan.GetValue(monday.AddHours(hour + 0.5))).ToList();
        Assert.All(week, value => Assert.Equal(840.0 / 7 / 24, value, 9));
        Assert.Equal(840, week.Sum(), 9);
    }

    [Fact]
    public async Task BuildConsumptionPlan_ForAnUnknownType_BuildsNothing()
    {
        await using var h = await ClientHarness.StartAsync();
        var screen = h.Get<ConsumptionPlanViewModel>();
        screen.SelectedConsumptionPlan = ConsumptionPlanType.Unknown;

        screen.BuildConsumptionPlanCommand.Execute(null);

        Assert.False(screen.PlanHasBeenCreated);
        // With no plan built, ConsumptionPlan stays null rather than holding a plan of some
        // default type.
        Assert.Null(screen.ConsumptionPlan);
    }
}
