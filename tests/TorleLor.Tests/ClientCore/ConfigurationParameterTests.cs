/*
 * Unit tests for the client's configuration parameter models, run without a harness. They cover
 * how TrySetValue converts JsonElement and raw values, range parameters with end and step values,
 * applying a range DTO, the ranged and metadata toggles, and the display name of a data source
 * parameter looked up in a cache. CacheWithDataSources implements ISimulationResourceCacheService
 * with empty dictionaries and updates that return false, so only its DataSources entries are used.
 */
using System.Text.Json;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Tests.ClientCore;

public class ConfigurationParameterTests
{
    /// <summary>
    /// Parsing the text gives a JsonElement, the form in which values arrive from JSON.
    /// </summary>
    private static JsonElement Json(string json) => JsonSerializer.Deserialize<JsonElement>(json);

    [Fact]
    public void TrySetValue_ConvertsJsonTakesItsOwnTypeAndRejectsTheRest_WithoutMarkingAChange()
    {
        var flag = new BooleanConfigurationParameter();
        // The JSON number 1 is accepted as true; a plain string and null are rejected and leave
        // the value unchanged.
        Assert.True(flag.TrySetValue(Json("1")));
        Assert.True(flag.Value);
        Assert.False(flag.TrySetValue("yes"));
        Assert.False(flag.TrySetValue(null));
        Assert.True(flag.Value);

        var text = new StringConfigurationParameter();
        Assert.True(text.TrySetValue("kept"));
        // A string parameter rejects a JSON number and keeps its earlier value.
        Assert.False(text.TrySetValue(Json("5")));
        Assert.Equal("kept", text.Value);

        // Values set through TrySetValue do not count as a change; only assigning Value directly
        // does.
        Assert.False(flag.ValueHasChanged);
        flag.Value = false;
        Assert.True(flag.ValueHasChanged);
    }

    [Fact]
    public void RangeParameter_SetsStartEndAndOnlyADoubleStep_WithoutMarkingAChange()
    {
        var range = new IntegerRangeConfigurationParameter();
        Assert.True(range.TrySetValue(Json("7")));
        Assert.True(range.TrySetEndValue(Json("9")));
        // A raw long is rejected even though a JSON number was accepted, and the step takes only a
        // double: 2 fails, 0.5 succeeds.
        Assert.False(range.TrySetValue(8L));
        Assert.False(range.TrySetStepValue(2));
        Assert.True(range.TrySetStepValue(0.5));
        // The start and end are cast to int for the comparison, while the step comes back as the
        // double 0.5.
        Assert.Equal((7, 9, 0.5), ((int)range.GetValue(), (int)range.GetEndValue(), range.GetStepValue()));
        Assert.False(range.ValueHasChanged);

        // Value2 holds the end value, and assigning it directly marks the change.
        range.Value2 = 10;
        Assert.True(range.ValueHasChanged);
    }

    [Fact]
    public void RangeParameter_AppliesARangedDtoAsItArrivesFromJson()
    {
        // The start and end arrive as JsonElement, as after deserialisation, and Apply must turn
        // them into doubles 1.5 and 4.5.
        var dto = new ModelRangeConfigurationPropertyDto("Power", typeof(double), Json("1.5"), Json("4.5"), 0.5, true);
        var range = new DoubleRangeConfigurationParameter();

        range.Apply(dto);

        Assert.Equal((1.5, 4.5, 0.5, true), (range.Value, range.Value2, range.StepValue, range.UseRanged));
    }

    [Fact]
    public void ToggleRanged_SwitchesOnlyParametersThatCanUseARange()
    {
        // A boolean has no range, so toggling leaves UseRanged false, while a long range switches
        // on.
        var plain = new BooleanConfigurationParameter();
        plain.ToggleRangedCommand.Execute(null);
        Assert.False(plain.UseRanged);

        var range = new LongRangeConfigurationParameter();
        range.ToggleRangedCommand.Execute(null);
        Assert.True(range.UseRanged);
    }

    [Fact]
    public void MetaData_FillsUnitAndDescription_AndOpensThePanelOnlyWhenThereIsAny()
    {
        var parameter = new DoubleRangeConfigurationParameter();
        // With no metadata, the toggle leaves the panel closed.
        parameter.ToggleMetaDataCommand.Execute(null);
        Assert.False(parameter.ShowMetaData);

        // The entries named Unit and Description fill Unit and Description; the third entry is not
        // checked.
        parameter.MetaData =
        [
            new PropertyMetaData { Description = "Unit", Value = "kW" },
            new PropertyMetaData { Description = "Description", Value = "Rated power" },
            new PropertyMetaData { Description = "Other", Value = "x" },
        ];
        parameter.ToggleMetaDataCommand.Execute(null);

        Assert.Equal((true, "kW", true, "Rated power", true),
            (parameter.HasUnit, parameter.Unit, parameter.HasDescription, parameter.Description, parameter.ShowMetaData));
    }

    [Fact]
    public async Task DataSourceParameter_ShowsTheCachedNameOfItsValue()
    {
        var known = Guid.NewGuid();
        var unnamed = Guid.NewGuid();
        var cache = new CacheWithDataSources();
        cache.DataSources[known] = new DataSource { Id = known, DisplayName = "Weather 2023" };
        cache.DataSources[unnamed] = new DataSource { Id = unnamed };
        var parameter = new DataSourceConfigurationParameter(null!, cache);

        // An empty value shows the prompt to select a data source.
        parameter.TrySetValue("");
        Assert.Equal("Select a data source", parameter.DataSourceName);
        parameter.TrySetValue(known.ToString());
        Assert.Equal("Weather 2023", parameter.DataSourceName);
        // An ID missing from the cache leaves the previous name in place.
        parameter.TrySetValue(Guid.NewGuid().ToString());
        Assert.Equal("Weather 2023", parameter.DataSourceName);
        // A cached source without a DisplayName shows the fallback text instead.
        parameter.TrySetValue(unnamed.ToString());
        Assert.Equal("No display name", parameter.DataSourceName);

        // Without services, choosing a value from the dialog throws InvalidOperationException.
        var withoutServices = new DataSourceConfigurationParameter { DialogueSelection = "DataSource" };
        await Assert.ThrowsAsync<InvalidOperationException>(withoutServices.SelectValueFromDialogue);
    }

    /// <summary>
    /// Only DataSources is read by the parameter; every update method returns false and the other
    /// members give defaults.
    /// </summary>
    private sealed class CacheWithDataSources : ISimulationResourceCacheService
    {
        public bool UpdatesAreDisabled => false;
        public DateTime LastUpdate => default;
        public DateTime LastDefinitionsUpdate => default;
        public bool LastDefinitionsUpdateWasSuccessful => false;
        public DateTime LastModelsUpdate => default;
        public bool LastModelsUpdateWasSuccessful => false;
        public DateTime LastDataSourcesUpdate => default;
        public bool LastDataSourcesUpdateWasSuccessful => false;
        public Dictionary<Guid, SimulationInfo> SimulationDefinitions { get; } = [];
        public Dictionary<Guid, SimulationModelInfo> SimulationModels { get; } = [];
        public Dictionary<Guid, List<ModelConfigurationDto>> SimulationModelTemplates { get; } = [];
        public Dictionary<Guid, DataSource> DataSources { get; } = [];
        public Task<bool> UpdateModels(UpdateSettings? settings = null) => Task.FromResult(false);
        public Task<bool> UpdateSimulationDefinitions(UpdateSettings? settings = null) => Task.FromResult(false);
        public Task<bool> UpdateModelTemplates(UpdateSettings? settings = null) => Task.FromResult(false);
        public Task<bool> UpdateModelTemplates(Guid modelId, UpdateSettings? settings = null) => Task.FromResult(false);
        public Task<bool> UpdateDataSources(UpdateSettings? settings = null) => Task.FromResult(false);
    }
}
