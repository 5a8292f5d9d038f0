/*
 * These tests round-trip shared DTOs and result types: each is serialized with JsonContent.Create,
 * read back with ReadFromJsonAsync and compared with its source. They also check the cases of the
 * ApiSubNrResults union and the shape of the AllDataTypesSimulationConfiguration and
 * AllSimulationStatusConfigurations test data. Finally, SerializableType must give null rather
 * than throw when a generic argument cannot be resolved.
 */
using System.Net.Http.Json;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Resources.TestData;
using TorleLor.Shared.Results;
using TorleLor.Shared.Utility;
using SiMon_Common.DataStructures;

namespace TorleLor.Tests.Shared;

public class WireTypesTests
{
    [Fact]
    public void LoginResult_HoldsTokenNoContentOrError_AsTheClientReadsThem()
    {
        // Each value converts implicitly into the union: a success lands in case T0, NoContent in
        // T1 and an error in T2, read back through AsT0, AsT1 and AsT2.
        ApiSubNrResults ok = new JwtTokenDto { AccessToken = "token" }.AsSuccess();
        ApiSubNrResults empty = new NoContent("Token could not be read from content");
        ApiSubNrResults failed = new Exception("down").AsError("Failed to read response");

        Assert.Equal("token", ok.AsT0.Value.AccessToken);
        Assert.True(empty.IsT1);
        Assert.Equal("Token could not be read from content", empty.AsT1.Message);
        Assert.True(failed.IsT2);
        Assert.Equal("Failed to read response", failed.AsT2.Value.Message);
    }

    [Fact]
    public async Task HistoryPage_IsReadBackByTheClient()
    {
        var start = new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var items = Enumerable.Range(0, 45)
            .Select(i => new EditorPageHistoryItemDto(Guid.NewGuid(), HistoryEditorAction.AddedConnection, start.AddMinutes(i), $"{{\"step\":{i}}}"))
            .ToList();
        // Page index 1 over 45 items with a page size of 20 gives the second page, items 20 to 39.
        // It also gives 3 pages, since 45 / 20 rounds up to 3.
        var page = await new PaginatedResult<EditorPageHistoryItemDto>(1).Paginate(items);

        var read = await JsonContent.Create(page).ReadFromJsonAsync<PaginatedResult<EditorPageHistoryItemDto>>();

        Assert.Equal((1, 3, 20), (read!.CurrentPage, read.MaxPages, read.PageSize));
        // The read items are new instances, so this comparison passes only through value equality
        // of the history items.
        Assert.Equal(items.Skip(20).Take(20), read.Values);

        var full = new EditorPageHistoryDto(Guid.NewGuid(), Guid.NewGuid(), items);
        var readFull = await JsonContent.Create(full).ReadFromJsonAsync<EditorPageHistoryDto>();

        Assert.Equal(full.EditorPageId, readFull!.EditorPageId);
        Assert.Equal(items, readFull.HistoryElements);
    }

    [Fact]
    public async Task AllDataTypesConfiguration_CarriesEveryTypeAcrossTheWire()
    {
        var config = AllDataTypesSimulationConfiguration.Configuration;

        var read = await JsonContent.Create(config).ReadFromJsonAsync<SimulationConfigurationDto>();

        Assert.Equal(AllDataTypesSimulationConfiguration.SimulationId, read!.SimulationID);
        Assert.Equal("Default", read.Identifier);
        // There are six model configurations. The int model's four properties must keep this
        // order, so index 3 is the nullable one with a value.
        Assert.Equal(6, read.Configurations.Count);
        var intModel = read.Configurations.Single(c => c.ModelID == AllDataTypesSimulationConfiguration.IntModelContainerId);
        Assert.Equal(["Int32NoValue", "Int32WithValue", "Nullable<Int32>NoValue", "Nullable<Int32>WithValue"],
            intModel.ConfigurationProperties.ConfigurationProperties.Select(p => p.PropertyName));
        var nullableWithValue = intModel.ConfigurationProperties.ConfigurationProperties[3];
        Assert.Equal(typeof(int?), nullableWithValue.Type.Type);
        // The value is compared as text, so the check holds whatever type it is read back as.
        Assert.Equal("123", nullableWithValue.Value!.ToString());
        Assert.Equal("Description", Assert.Single(nullableWithValue.MetaData!).Description);
        Assert.Equal(2, read.Configurations.Single(c => c.ModelIdentifier == "string-model").ConfigurationProperties.ConfigurationProperties.Count);
        // Every configuration must carry exactly four monitor properties.
        Assert.All(read.Configurations, c => Assert.Equal(4, c.MonitorProperties.MonitorProperties.Count));
    }

    [Fact]
    public void DebugStatusGroups_PlaceEachRunInTheTimeFrameByItsStatus()
    {
        var from = new DateTime(2025, 1, 1);
        var to = new DateTime(2025, 2, 1);

        var items = AllSimulationStatusConfigurations.Groups().Items;

        // The 15 items are three simulations of five each, spread over three groups.
        Assert.Equal(15, items.Count);
        Assert.All(items.GroupBy(i => i.SimulationId), g => Assert.Equal(5, g.Count()));
        Assert.Equal(3, items.Select(i => i.GroupId).Distinct().Count());
        Assert.All(items, i =>
        {
            Assert.Equal((from, to), (i.Timeframe!.Value.From, i.Timeframe.Value.To));
            // Any status other than NotStarted and Finished sits halfway through the 31-day frame:
            // 15.5 days after January 1 is January 16, 12:00.
            var expected = (SimulationStatus)i.Status switch
            {
                SimulationStatus.NotStarted => from,
                SimulationStatus.Finished => to,
                _ => new DateTime(2025, 1, 16, 12, 0, 0),
            };
            Assert.Equal(expected, i.CurrentSimulationTime);
        });
    }

    [Fact]
    public void AllDataTypesConfiguration_MonitorContainersCarryTheirOwnModelId()
    {
        // Each configuration's monitor container must repeat the model id of the configuration
        // that holds it.
        Assert.All(AllDataTypesSimulationConfiguration.Configuration.Configurations,
            c => Assert.Equal(c.ModelID, c.MonitorProperties.ModelID));
    }

    [Fact]
    public void SerializableType_WithAnUnresolvableArgument_GivesNoType_InsteadOfThrowing()
    {
        var type = new SerializableType
        {
            HasGenericType = true,
            BaseType = "System.Collections.Generic.Dictionary",
            GenericTypes = ["System.String", "Vendor.Unknown.Unit"]
        };

        // "Vendor.Unknown.Unit" resolves to no type, so Type is null and the readable string is
        // empty. A resolvable Dictionary<string, double> still round-trips through the Type
        // constructor.
        Assert.Null(type.Type);
        Assert.Equal(string.Empty, type.ToReadableString());
        Assert.Equal(typeof(Dictionary<string, double>), new SerializableType(typeof(Dictionary<string, double>)).Type);
    }
}
