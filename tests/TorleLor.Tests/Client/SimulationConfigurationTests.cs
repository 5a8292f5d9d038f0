/*
 * Exercises the simulation configuration screen. OpenActiveConfigurationAsync seeds the
 * configuration "Summer" with three models, adds a 50 kWh template "Big battery" to the ApiStore's
 * model configurations, selects definition and configuration in the user state and opens the
 * screen, waiting until every model has its templates. Tests then apply the template and save
 * edits in place, save a copy under a name given in a scripted dialog, save with the API stopped,
 * or open the screen with nothing selected. Saved results are read back with h.StoredConfigs,
 * where property values arrive as JsonElement.
 */
using System.Text.Json;
using TorleLor.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.DTO;

namespace TorleLor.Tests.Client;

/// <summary>Job 20: edit the active simulation configuration, apply model templates, save it.</summary>
[Collection("Client")]
public class SimulationConfigurationTests
{
    /// <summary>
    /// A definition with the configuration "Summer" (photovoltaic, battery, heat pump) made active,
    /// a stored battery template "Big battery" of 50 kWh, and the side menu's "Configuration".
    /// </summary>
    private static async Task<(SimulationConfigurationViewModel Screen, SimulationConfigurationDto Summer)> OpenActiveConfigurationAsync(ClientHarness h)
    {
        var main = await h.AtOverviewAsync();
        var definition = (await h.SeedDefinitionsAsync("District heating"))[0];
        var summer = h.SeedConfiguration(definition.SimulationId, "Summer", "Photovoltaic", "Battery", "Heat pump");
        var battery = ModelCatalogue.ToFullConfiguration(h.Catalogue().Find("Battery")!);
        // A copy of the default battery with its own id, marked not default, and only the Capacity
        // property changed to 50.0; all other properties are kept.
        var bigBattery = battery with
        {
            ModelConfigID = Guid.NewGuid(), ModelDisplayName = "Big battery", IsDefault = false,
            ConfigurationProperties = battery.ConfigurationProperties with
            {
                ConfigurationProperties = battery.ConfigurationProperties.ConfigurationProperties
                    .Select(x => x.PropertyName == "Capacity" ? x with { Value = 50.0 } : x).ToList()
            }
        };
        var store = h.Store();
        // Added under store.Sync, the lock the API uses for its collections.
        lock (store.Sync) store.ModelConfigs[bigBattery.ModelConfigID] = bigBattery;
        var userState = h.Get<IUserStateService>();
        userState.SelectActiveSimulation(definition);
        userState.SelectActiveConfigurationForSimulation(definition, summer);

        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationConfiguration);

        // The screen opened by the side menu is the one the main view model shows.
        var screen = Assert.IsType<SimulationConfigurationViewModel>(main.ActiveViewModel);
        // Loading ends with handing each model its templates.
        await ClientHarness.WaitUntil(() => screen.ModelConfigurations.Count == 3 && screen.ModelConfigurations.All(x => x.ShowTemplateSelection));
        return (screen, summer);
    }

    /// <summary>
    /// Reads the current Capacity value of a model's parameters; it fails if there is no Capacity
    /// parameter or more than one.
    /// </summary>
    private static object? Capacity(ModelConfiguration battery) => battery.ConfigurationParameter.Single(x => x.Name == "Capacity").GetValue();

    [Fact]
    public async Task Edit_ApplyATemplate_ChangeDatesAndPlace_SaveWritesItBackAndRemembersTheProject()
    {
        await using var h = await ClientHarness.StartAsync();
        var (screen, summer) = await OpenActiveConfigurationAsync(h);

        // The models are listed by display name, not in the seeded order, so the battery is at
        // index 0.
        Assert.Equal(["Battery", "Heat pump", "Photovoltaic"], screen.ModelConfigurations.Select(x => x.DisplayName));
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 1, 8)), (screen.SimulationStartTime, screen.SimulationEndTime));

        var battery = screen.ModelConfigurations[0];
        // Both the default battery and the stored template apply to the battery model.
        Assert.Equal(["Battery", "Big battery"], battery.ApplicableModelTemplates.Select(x => x.DisplayName).Order());
        screen.SelectedModelConfiguration = battery;
        Assert.Equal(["Battery", "Big battery"], screen.AvailableStoredConfigurations.Select(x => x.DisplayName).Order());
        // The default configuration is preselected; the template must be chosen before applying
        // it.
        Assert.Equal("Battery", screen.SelectedStoredConfiguration.DisplayName);
        screen.SelectedStoredConfiguration = screen.AvailableStoredConfigurations.Single(x => x.DisplayName == "Big battery");
        await screen.ApplyStoredConfigurationCommand.ExecuteAsync(null);
        Assert.Equal(50.0, Capacity(battery));

        screen.SimulationStartTime = new DateTime(2024, 6, 1);
        screen.SimulationEndTime = new DateTime(2024, 6, 30);
        // The coordinate is given as longitude 9.5 and latitude 51.25, the order asserted after
        // saving.
        screen.GeoCoordinate = new GeoCoordinate(Guid.Empty, 9.5, 51.25);
        await screen.SaveCurrentConfigurationCommand.ExecuteAsync(null);

        // Saving writes "Summer" back under its own id, so there is still one stored
        // configuration.
        var stored = Assert.Single(h.StoredConfigs(summer.SimulationID));
        Assert.Equal(("Summer", summer.SimulationConfigID), (stored.Identifier, stored.SimulationConfigID));
        Assert.Equal((new DateTime(2024, 6, 1), new DateTime(2024, 6, 30)), (stored.StartDate, stored.EndDate));
        Assert.Equal((9.5, 51.25), (stored.GeoCoordinate!.Longitude, stored.GeoCoordinate.Latitude));
        var storedBattery = stored.Configurations.Single(x => x.ModelDisplayName == "Battery");
        var storedCapacity = storedBattery.ConfigurationProperties.ConfigurationProperties.Single(x => x.PropertyName == "Capacity");
        // The stored value comes back as a JsonElement, so it is read with GetDouble.
        Assert.Equal(50.0, ((JsonElement)storedCapacity.Value!).GetDouble());
        Assert.Contains("Finished saving configuration", h.Messages);
        // A successful save also records the simulation and configuration as a recent project.
        var recent = Assert.Single(await h.Get<IStorageService>().GetRecentProjects());
        Assert.Equal((summer.SimulationID, "Summer"), (recent.SimulationId, recent.ConfigurationIdentifier));
    }

    [Fact]
    public async Task Save_RefusedByTheApi_IsReported()
    {
        await using var h = await ClientHarness.StartAsync();
        var (screen, _) = await OpenActiveConfigurationAsync(h);
        // The API is stopped after the screen has loaded, so only the save fails.
        await h.StopApiAsync();

        await screen.SaveCurrentConfigurationCommand.ExecuteAsync(null);

        Assert.Contains("Error when saving configuration 'Summer'", h.Messages);
        Assert.DoesNotContain("Finished saving configuration", h.Messages);
    }

    [Fact]
    public async Task SaveAsNewConfiguration_StoresTheEditsUnderTheNewName_CancelStoresNothing()
    {
        await using var h = await ClientHarness.StartAsync();
        var (screen, summer) = await OpenActiveConfigurationAsync(h);
        screen.SimulationEndTime = new DateTime(2024, 1, 31);

        // A null dialog answer cancels the save; the only stored configuration is still "Summer".
        h.Dialogs.Script([null]);
        await screen.SaveAsNewConfigurationCommand.ExecuteAsync(null);
        Assert.Single(h.StoredConfigs(summer.SimulationID));

        // The dialog answers with the new name, under which the edited copy is stored.
        h.Dialogs.Script("Summer long");
        await screen.SaveAsNewConfigurationCommand.ExecuteAsync(null);

        var copy = Assert.Single(h.StoredConfigs(summer.SimulationID), x => x.Identifier == "Summer long");
        // The copy gets its own configuration id, distinct from the original.
        Assert.NotEqual(summer.SimulationConfigID, copy.SimulationConfigID);
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)), (copy.StartDate, copy.EndDate));
        Assert.Equal(["Battery", "Heat pump", "Photovoltaic"], copy.Configurations.Select(x => x.ModelDisplayName).Order());
        // The original stays as stored.
        Assert.Equal(new DateTime(2024, 1, 8), h.StoredConfigs(summer.SimulationID).Single(x => x.Identifier == "Summer").EndDate);
    }

    [Fact]
    public async Task Open_WithoutASelectedSimulation_ReportsTheStateAndLoadsNothing()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();

        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationConfiguration);

        // No simulation is selected, so the screen reports the user state and loads no models or
        // templates.
        await ClientHarness.WaitUntil(() => h.Messages.Contains("Invalid user state"));
        var screen = h.Get<SimulationConfigurationViewModel>();
        Assert.Empty(screen.ModelConfigurations);
        Assert.Empty(screen.ModelConfigTemplates);
    }
}
