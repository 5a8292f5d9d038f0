using Microsoft.Extensions.DependencyInjection;
using TorleLor.Api;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;

namespace TorleLor.Tests.Client;

/// <summary>
/// Steps shared by the definition, configuration and model job tests: the client at its first
/// screen, and definitions and configurations put on the stand-in.
/// </summary>
internal static class SimulationJobSteps
{
    /// <summary>
    /// Shows the first screen and waits until it has fetched definitions, models and templates, so
    /// the job that follows does not race that start-up fetch.
    /// </summary>
    public static async Task<MainViewModel> AtOverviewAsync(this ClientHarness h)
    {
        var main = h.Get<MainViewModel>();
        var start = Assert.IsType<StartUpViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => start.WasUpdatedBefore);
        return main;
    }

    /// <summary>What the stand-in holds.</summary>
    public static ApiStore Store(this ClientHarness h) => h.Api!.Services.GetRequiredService<ApiStore>();

    public static ModelCatalogue Catalogue(this ClientHarness h) => h.Api!.Services.GetRequiredService<ModelCatalogue>();

    /// <summary>Creates definitions on the stand-in and returns them as the client's cache lists them.</summary>
    public static async Task<List<SimulationInfo>> SeedDefinitionsAsync(this ClientHarness h, params string[] names)
    {
        var api = h.Get<ISimulationApiService>();
        foreach (var name in names)
            Assert.True((await api.SimulationDefinitions.Create(new(name, name + " description", DateTime.Today.AddMonths(-1), DateTime.Today))).IsT0);

        var cache = h.Get<ISimulationResourceCacheService>();
        Assert.True(await cache.UpdateSimulationDefinitions());
        return names.Select(name => cache.SimulationDefinitions.Values.Single(x => x.Name == name)).ToList();
    }

    /// <summary>
    /// Stores a configuration of the definition on the stand-in with one configured instance per
    /// named catalogue model (default values, display name = model name).
    /// </summary>
    public static SimulationConfigurationDto SeedConfiguration(this ClientHarness h, Guid definitionId, string identifier, params string[] modelNames)
    {
        var models = modelNames
            .Select(name => ModelCatalogue.ToInstanceConfiguration(h.Catalogue().Find(name)!, Guid.NewGuid(), name.Replace(" ", "") + "1", name))
            .ToList();
        var config = new SimulationConfigurationDto(definitionId, Guid.NewGuid(), identifier, models, null,
            new DateTime(2024, 1, 1), new DateTime(2024, 1, 8), false);
        var store = h.Store();
        lock (store.Sync) store.DefinitionConfigs[config.SimulationConfigID] = config;
        return config;
    }

    /// <summary>The stand-in's configurations of a definition.</summary>
    public static List<SimulationConfigurationDto> StoredConfigs(this ClientHarness h, Guid definitionId)
    {
        var store = h.Store();
        lock (store.Sync) return store.ConfigsFor(definitionId);
    }
}
