/*
 * Tests ModelConfiguration and its monitor settings. ApplyTemplate copies parameters and monitors
 * by name from a selected template. Apply refuses a configuration of another model, the template
 * list skips repeated instances, and the display value falls back to the instance ID. The bulk
 * commands set monitor flags on every monitor. MonitorSettings derives its interval from a unit
 * and an input value, and MonitorParameter.Apply copies settings and tracks whether anything
 * changed.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.Enums;

namespace TorleLor.Tests.ClientCore;

public class ModelConfigurationTests
{
    /// <summary>
    /// Shared model info; configurations built with it belong to the same model, which Apply
    /// requires.
    /// </summary>
    private static readonly SimulationModelInfo Battery = new() { SimulationModelId = Guid.NewGuid(), Name = "Battery" };

    /// <summary>
    /// Builds a configuration for the given model with the given parameters in order.
    /// </summary>
    private static ModelConfiguration Configuration(SimulationModelInfo info, params ConfigurationParameter[] parameters)
    {
        var configuration = new ModelConfiguration { Info = info };
        configuration.ConfigurationParameter.AddRange(parameters);
        return configuration;
    }

    /// <summary>
    /// Sets the name before the value and returns the same instance, so a parameter can be built
    /// inline.
    /// </summary>
    private static T Named<T>(T parameter, string name, object value) where T : ConfigurationParameter
    {
        parameter.Name = name;
        parameter.TrySetValue(value);
        return parameter;
    }

    [Fact]
    public void ApplyTemplate_CopiesParametersAndMonitorsByName()
    {
        // Target parameters are a non-ranged Capacity, a ranged Power, Enabled set to false and
        // Label, which has no match in the template.
        var target = Configuration(Battery,
            Named(new DoubleRangeConfigurationParameter(), "Capacity", 1.0),
            Named(new DoubleRangeConfigurationParameter { UseRanged = true }, "Power", 1.0),
            Named(new BooleanConfigurationParameter(), "Enabled", false),
            Named(new StringConfigurationParameter(), "Label", "mine"));
        target.PropertyMonitors.Add(new MonitorParameter { Name = "Level" });

        // The template's Capacity is ranged from 10 to 50 in steps of 5.
        var ranged = Named(new DoubleRangeConfigurationParameter(), "Capacity", 10.0);
        ranged.TrySetEndValue(50.0);
        ranged.TrySetStepValue(5.0);
        ranged.UseRanged = true;
        // The template's Power is a plain double while the target's is a range parameter, and
        // Other has no counterpart in the target.
        var template = Configuration(Battery,
            ranged,
            Named(new DoubleConfigurationParameter(), "Power", 3.0),
            Named(new BooleanConfigurationParameter(), "Enabled", true),
            Named(new StringConfigurationParameter(), "Other", "theirs"));
        var monitor = new MonitorParameter { Name = "Level" };
        monitor.Settings.MonitorSimulationResult = true;
        template.PropertyMonitors.Add(monitor);

        // The template must be in the applicable list and selected before the command runs.
        target.AddApplicableModelTemplates([template]);
        target.SelectedModelTemplate = template;
        target.ApplyTemplateCommand.Execute(null);

        var values = target.ConfigurationParameter.ToDictionary(x => x.Name);
        var capacity = (DoubleRangeConfigurationParameter)values["Capacity"];
        // A ranged template value overwrites start, end, step and the flag: 10, 50, 5 and true.
        Assert.Equal((10.0, 50.0, 5.0, true), (capacity.Value, capacity.Value2, capacity.StepValue, capacity.UseRanged));
        var power = (DoubleRangeConfigurationParameter)values["Power"];
        // A plain double copied into a range parameter sets the start to 3.0 and turns UseRanged
        // off.
        Assert.Equal((3.0, false), (power.Value, power.UseRanged));
        Assert.Equal(true, values["Enabled"].GetValue());
        // Label stays unchanged because the template has no parameter of that name.
        Assert.Equal("mine", values["Label"].GetValue());
        Assert.True(target.PropertyMonitors[0].Settings.MonitorSimulationResult);
        // The monitor matched by the name Level takes the template's settings and is marked as
        // changed.
        Assert.True(target.PropertyMonitors[0].ValueHasChanged);
    }

    [Fact]
    public void Apply_RefusesAConfigurationOfAnotherModel()
    {
        var other = Configuration(new SimulationModelInfo { SimulationModelId = Guid.NewGuid() });
        // Both configurations carry different model IDs, so Apply throws instead of copying
        // anything.
        Assert.Throws<InvalidOperationException>(() => Configuration(Battery).Apply(other));
    }

    [Fact]
    public void AddApplicableModelTemplates_SkipsRepeatsAndShowsTheSelectionOnlyWithTemplates()
    {
        var target = Configuration(Battery);
        var a = Configuration(Battery);
        var b = Configuration(Battery);

        // The same instance given twice is added once, while b, another configuration of the same
        // model, is kept as a separate entry.
        target.AddApplicableModelTemplates([a, a, b]);
        Assert.Equal([a, b], target.ApplicableModelTemplates);
        Assert.True(target.ShowTemplateSelection);

        // Passing clearList with no templates empties the list, and the selection is then hidden.
        target.AddApplicableModelTemplates([], clearList: true);
        Assert.Empty(target.ApplicableModelTemplates);
        Assert.False(target.ShowTemplateSelection);
    }

    [Theory]
    [InlineData("Main battery", "model_battery1", "Main battery")]
    [InlineData(" ", "model_battery1", "battery1")]
    [InlineData("", "battery1", "battery1")]
    public void DisplayValue_PrefersTheNameElseTheInstanceIdWithoutItsPrefix(string name, string instanceId, string expected)
    {
        // A blank or whitespace name falls back to the instance ID with its model_ prefix removed,
        // and an ID without the prefix is used as it is.
        Assert.Equal(expected, new ModelConfiguration { DisplayName = name, InstanceId = instanceId }.DisplayValue);
    }

    [Fact]
    public void MonitorCommands_SetTheirFlagOnEveryMonitor()
    {
        var configuration = Configuration(Battery);
        configuration.PropertyMonitors.AddRange([new MonitorParameter { Name = "A" }, new MonitorParameter { Name = "B" }]);

        // Enabling result monitors sets only the result flag, leaving time-based and value-change
        // monitoring off.
        configuration.EnableAllResultPropertyMonitorsCommand.Execute(null);
        Assert.All(configuration.PropertyMonitors, x => Assert.Equal((true, false, false),
            (x.Settings.MonitorSimulationResult, x.Settings.MonitorTimeBased, x.Settings.MonitorPropertyChanged)));

        // Enabling all and then disabling value-change monitoring leaves the result and time-based
        // flags on.
        configuration.EnableAllPropertyMonitorsCommand.Execute(null);
        configuration.DisableAllValueChangePropertyMonitorsCommand.Execute(null);
        Assert.All(configuration.PropertyMonitors, x => Assert.Equal((true, true, false),
            (x.Settings.MonitorSimulationResult, x.Settings.MonitorTimeBased, x.Settings.MonitorPropertyChanged)));
    }
}

/// <summary>
/// Tests how MonitorSettings keeps its interval and its input value in step.
/// </summary>
public class MonitorSettingsTests
{
    [Fact]
    public void TimeBasedMonitoring_StartsAtFiveMinutesAndFollowsUnitAndValue()
    {
        // Switching time-based monitoring on gives the default of 5 minutes.
        var settings = new MonitorSettings { MonitorTimeBased = true };
        Assert.Equal((TimeBasedTriggerType.Minute, 5.0, TimeSpan.FromMinutes(5)),
            (settings.TimeBasedResolution, settings.TimeBasedInputValue, settings.MonitorInterval));

        // Changing the unit recomputes the interval from the kept value of 5, giving 5 hours.
        settings.TimeBasedResolution = TimeBasedTriggerType.Hour;
        Assert.Equal(TimeSpan.FromHours(5), settings.MonitorInterval);
        // The value is set before the unit, and once the unit changes the interval is 30 seconds.
        settings.TimeBasedInputValue = 30;
        settings.TimeBasedResolution = TimeBasedTriggerType.Second;
        Assert.Equal(TimeSpan.FromSeconds(30), settings.MonitorInterval);

        // Once switched off, a changed unit clears the interval.
        settings.MonitorTimeBased = false;
        settings.TimeBasedResolution = TimeBasedTriggerType.Minute;
        Assert.Equal(TimeSpan.Zero, settings.MonitorInterval);
    }

    [Fact]
    public void ConstructorAndApply_KeepTheGivenIntervalAndDeriveTheInputValue()
    {
        // A given interval of 90 seconds is kept, and the input value is derived in the given
        // unit: 90 s divided by 60 is 1.5 minutes.
        var given = new MonitorSettings(TimeSpan.FromSeconds(90), true, false, true, TimeBasedTriggerType.Minute);
        Assert.Equal((TimeSpan.FromSeconds(90), 1.5), (given.MonitorInterval, given.TimeBasedInputValue));

        var parameter = new MonitorParameter();
        // With ignorePropertyChanged set, copying the settings does not mark the parameter as
        // changed.
        parameter.Apply(given, ignorePropertyChanged: true);
        Assert.Equal((TimeSpan.FromSeconds(90), 1.5, true, true, false),
            (parameter.Settings.MonitorInterval, parameter.Settings.TimeBasedInputValue,
             parameter.Settings.MonitorTimeBased, parameter.Settings.MonitorSimulationResult, parameter.Settings.MonitorPropertyChanged));
        Assert.False(parameter.ValueHasChanged);

        // A later command does mark it as changed, so the flag reacts to edits made after Apply.
        parameter.DisableAllCommand.Execute(null);
        Assert.True(parameter.ValueHasChanged);
    }
}
