/*
 * Tests the Models screen and the configuration templates of one model against the harness API.
 * OpenModelsAsync navigates to the screen and waits until the resource cache's LastUpdate passes
 * the value read before navigating, so the lists are complete before a model is chosen.
 * OpenHeatPumpTemplatesAsync puts one ranged heat pump template into the API store and opens the
 * templates screen with it selected. The template tests then rename, save or delete through
 * commands, with dialog answers scripted in order, and read the store back under its Sync lock.
 */
using System.Text.Json;
using SiMon_Common.Messages.Async;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Tests.Client;

/// <summary>The model catalogue ("Models") and the model configuration templates of one model.</summary>
[Collection("Client")]
public class ModelCatalogueTests
{
    /// <summary>
    /// Already sorted, to match the Order() applied to the listed names before they are compared.
    /// </summary>
    private static readonly string[] CatalogueNames = ["Battery", "CHP", "Gas boiler", "Heat pump", "Layered storage", "Photovoltaic"];

    /// <summary>
    /// The side menu's "Models"; waits until the screen's own template fetch has ended, as a user
    /// would before choosing a model.
    /// </summary>
    private static async Task<SimulationModelsViewModel> OpenModelsAsync(ClientHarness h, MainViewModel main)
    {
        var cache = h.Get<ISimulationResourceCacheService>();
        // Read before navigating; any later value shows that the screen's own fetch has ended.
        var before = cache.LastUpdate;
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.Models);
        var models = Assert.IsType<SimulationModelsViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => cache.LastUpdate > before);
        return models;
    }

    [Fact]
    public async Task Models_ListsTheCatalogue_AndOpensTheTemplatesOfTheChosenModel()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();

        var models = await OpenModelsAsync(h, main);

        Assert.Equal(CatalogueNames, models.Models.Select(x => x.Name).Order());
        Assert.True(models.HasModels);
        var heatPump = models.Models.Single(x => x.Name == "Heat pump");
        // Selecting a model this way also opens its detail view.
        models.SelectModelOpenDetailsCommand.Execute(heatPump);
        Assert.True(models.DetailViewIsOpen);

        await models.OpenConfigurationForSelectedModelCommand.ExecuteAsync(null);

        var templates = Assert.IsType<ModelConfigurationsViewModel>(main.ActiveViewModel);
        Assert.Same(heatPump, templates.SelectedModel);
        await ClientHarness.WaitUntil(() => templates.SelectedModelTemplate != null);
        // Without stored templates the model's own default configuration is the one template.
        var template = Assert.Single(templates.ConfigurationTemplates);
        Assert.True(template.IsDefault);
        // The default template holds one parameter for each settable property of the catalogue's
        // heat pump.
        Assert.Equal(h.Catalogue().Find("Heat pump")!.Properties.Count(x => x.IsSettable), template.ConfigurationParameter.Count);
    }

    [Fact]
    public async Task FetchAvailableModels_WithTheApiUnreachable_AsksAndKeepsTheList()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var models = await OpenModelsAsync(h, main);
        await h.StopApiAsync();
        // The client has noticed that the API is gone.
        Assert.Equal(ApiStatus.Offline, await h.Get<ISimulationApiService>().CheckStatus(forceHeartbeat: true));

        // The fetch is started but not awaited yet, because it waits on the question the test
        // answers next.
        var fetch = models.FetchAvailableModelsCommand.ExecuteAsync(null);
        var question = await h.AnswerQuestion(QuestionNotificationResult.Cancel);
        await fetch;

        Assert.Contains("disable automatic attempts", question.Message);
        // After the cancelled question the list fetched earlier is kept.
        Assert.Equal(CatalogueNames, models.Models.Select(x => x.Name).Order());
    }

    /// <summary>
    /// Stores a heat pump template on the stand-in whose target temperature runs from 50 to 70 °C
    /// in steps of 5, and opens the heat pump's templates.
    /// </summary>
    private static async Task<ModelConfigurationsViewModel> OpenHeatPumpTemplatesAsync(ClientHarness h)
    {
        var main = await h.AtOverviewAsync();
        // TTarget is then moved from the plain properties to the ranged ones, 50 to 70 in steps of
        // 5.
        var full = ModelCatalogue.ToFullConfiguration(h.Catalogue().Find("Heat pump")!);
        var properties = full.ConfigurationProperties;
        var target = properties.ConfigurationProperties.Single(x => x.PropertyName == "TTarget");
        // The copy gets a new id and name and is marked not default and modifiable, so rename,
        // save and delete are allowed on it.
        var ranged = full with
        {
            ModelConfigID = Guid.NewGuid(), ModelDisplayName = "Warm water", IsDefault = false, IsModifiable = true,
            ConfigurationProperties = properties with
            {
                ConfigurationProperties = properties.ConfigurationProperties.Where(x => x != target).ToList(),
                RangeConfigurationProperties = [new(target.PropertyName, target.Type, 50.0, 70.0, 5, true, target.MetaData, target.Settings)]
            }
        };
        var store = h.Store();
        // The write is made under store.Sync, like every store access in these tests.
        lock (store.Sync) store.ModelConfigs[ranged.ModelConfigID] = ranged;

        var models = await OpenModelsAsync(h, main);
        // Waits until the fetched heat pump templates include Warm water, so the templates screen
        // opens with it present.
        await ClientHarness.WaitUntil(() => models.ModelConfigTemplates.TryGetValue(full.ModelID, out var fetched) && fetched.Any(x => x.DisplayName == "Warm water"));
        models.SelectModelCommand.Execute(models.Models.Single(x => x.Name == "Heat pump"));
        await models.OpenConfigurationForSelectedModelCommand.ExecuteAsync(null);

        var templates = Assert.IsType<ModelConfigurationsViewModel>(main.ActiveViewModel);
        // Two templates means the default plus Warm water; the wait also covers the screen's
        // choice of template, which the callers expect to be Warm water.
        await ClientHarness.WaitUntil(() => templates.ConfigurationTemplates.Count == 2 && templates.SelectedModelTemplate != null);
        return templates;
    }

    private static List<ModelConfigurationDto> StoredTemplates(ClientHarness h)
    {
        var store = h.Store();
        // A list copy is returned so assertions never enumerate the dictionary outside the lock.
        lock (store.Sync) return store.ModelConfigs.Values.ToList();
    }

    [Fact]
    public async Task Templates_BuildTheRangedParameter_AndSaveAsNewKeepsTheRange()
    {
        await using var h = await ClientHarness.StartAsync();
        var templates = await OpenHeatPumpTemplatesAsync(h);

        Assert.Equal(["Heat pump", "Warm water"], templates.ConfigurationTemplates.Select(x => x.DisplayName).Order());
        var warmWater = templates.SelectedModelTemplate!;
        Assert.Equal("Warm water", warmWater.DisplayName);
        var target = Assert.IsAssignableFrom<RangeConfigurationParameter>(warmWater.ConfigurationParameter.Single(x => x.Name == "TTarget"));
        Assert.True(target.UseRanged);
        // The range comes back as start 50, end 70 and step 5, with UseRanged set.
        Assert.Equal((50.0, 70.0, 5.0), ((double)target.GetValue()!, (double)target.GetEndValue()!, target.GetStepValue()));
        Assert.Equal("°C", target.Unit);
        // Parameters are ordered by kind (inputs first), then by name.
        Assert.Equal(["QinSink", "QinSource", "TinSink", "TinSource"], warmWater.ConfigurationParameter.Take(4).Select(x => x.Name));

        h.Dialogs.Script("Warm water 60");
        // Save as new asks for a name, answered here with Warm water 60.
        await templates.SaveCurrentModelTemplateAsNewCommand.ExecuteAsync(null);

        var saved = Assert.Single(StoredTemplates(h), x => x.ModelDisplayName == "Warm water 60");
        var savedRange = Assert.Single(saved.ConfigurationProperties.RangeConfigurationProperties!);
        // The stored start and end values are read back as JsonElement, hence GetDouble.
        Assert.Equal(("TTarget", 50.0, 70.0, 5.0, true), (savedRange.PropertyName, ((JsonElement)savedRange.StartValue!).GetDouble(),
            ((JsonElement)savedRange.EndValue!).GetDouble(), savedRange.StepValue, savedRange.UseRanged));
        Assert.Equal("Warm water 60", templates.SelectedModelTemplate!.DisplayName);
        // The default, Warm water and the new copy make three templates.
        Assert.Equal(3, templates.ConfigurationTemplates.Count);
    }

    [Fact]
    public async Task Rename_RefusesAnEmptyName_AsksAgainForATakenOne_ThenSavesTheNewName()
    {
        await using var h = await ClientHarness.StartAsync();
        var templates = await OpenHeatPumpTemplatesAsync(h);
        var warmWater = templates.SelectedModelTemplate!;

        // A name made only of spaces counts as empty and is refused.
        h.Dialogs.Script("  ");
        await templates.RenameCurrentModelTemplateCommand.ExecuteAsync(null);
        Assert.Contains("Name cannot be empty", h.Messages);

        // "heat pump" is taken (in any case): Yes asks again, then a free, trimmed name is saved.
        h.Dialogs.Script("heat pump", YesNoCancelDialogResult.Yes, " Hot water ");
        await templates.RenameCurrentModelTemplateCommand.ExecuteAsync(null);

        // The rename keeps the template's id and stores only the trimmed name.
        Assert.Equal(["Hot water"], StoredTemplates(h).Select(x => x.ModelDisplayName));
        Assert.Equal(warmWater.Id, StoredTemplates(h)[0].ModelConfigID);
        Assert.Equal(["Heat pump", "Hot water"], templates.ConfigurationTemplates.Select(x => x.DisplayName).Order());
    }

    [Fact]
    public async Task Delete_RefusesTheDefault_AndRemovesAnotherAfterYes()
    {
        await using var h = await ClientHarness.StartAsync();
        var templates = await OpenHeatPumpTemplatesAsync(h);
        var warmWater = templates.SelectedModelTemplate!;

        // With the default selected, both delete and save are refused with messages and change
        // nothing.
        templates.SelectedModelTemplate = templates.ConfigurationTemplates.Single(x => x.IsDefault);
        await templates.DeleteCurrentModelTemplateCommand.ExecuteAsync(null);
        await templates.SaveCurrentModelTemplateCommand.ExecuteAsync(null);
        Assert.Contains("Cannot delete default configuration.", h.Messages);
        Assert.Contains("The current model template cannot be modified", h.Messages);

        templates.SelectedModelTemplate = warmWater;
        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        // After Yes, Warm water was the only stored template, so the store ends empty while the
        // default stays in the list.
        await templates.DeleteCurrentModelTemplateCommand.ExecuteAsync(null);

        Assert.Empty(StoredTemplates(h));
        Assert.Equal(["Heat pump"], templates.ConfigurationTemplates.Select(x => x.DisplayName));
    }

    [Fact]
    public async Task Rename_ToATakenName_ThenCancel_StoresNothing()
    {
        await using var h = await ClientHarness.StartAsync();
        var templates = await OpenHeatPumpTemplatesAsync(h);

        // Cancel at the taken-name question ends the rename without storing anything.
        h.Dialogs.Script("heat pump", YesNoCancelDialogResult.Cancel);
        await templates.RenameCurrentModelTemplateCommand.ExecuteAsync(null);

        Assert.Equal(["Warm water"], StoredTemplates(h).Select(x => x.ModelDisplayName));
        Assert.Equal("Warm water", templates.SelectedModelTemplate!.DisplayName);
    }
}
