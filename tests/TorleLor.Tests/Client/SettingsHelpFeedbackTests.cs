/*
 * Checks the client's settings, help, workflows, feedback and notification-detail screens against
 * a running harness and API. Tests resolve view models, call OnNavigation as a navigation would,
 * then read what the settings and storage services, the ApiStore, the clipboard recorder and the
 * collected messages hold. The workflows test writes HTML pages into the harness help folder and
 * relies on settings loading to extract the help first.
 */
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Tests.Client;

[Collection("Client")]
public class SettingsHelpFeedbackTests
{
    /// <summary>
    /// The workflows list takes a page's name and group from these meta tags; a page without them
    /// is left out.
    /// </summary>
    private static string WorkflowPage(string name) =>
        $"<html><head><meta name=\"name\" content=\"{name}\" /><meta name=\"group\" content=\"Data\" /></head><body></body></html>";

    [Fact]
    public async Task Settings_GroupsShowTheServerInUse_InfoTileChoiceIsStoredAndHidesTilesOnEveryScreen()
    {
        await using var h = await ClientHarness.StartAsync();
        var settings = h.Get<SettingsViewModel>();
        var feedback = h.Get<FeedbackViewModel>();

        // OnNavigation starts loading the setting groups, so the test waits until both are
        // present.
        settings.OnNavigation(null);
        await ClientHarness.WaitUntil(() => settings.AppSettingGroups.Count == 2);
        // the save-unsaved confirmation is a setting of its own, not a second deletion confirmation
        var service = (SettingsService)h.Get<ISettingsService>();
        Assert.Equal(TorleLor.Client.Library.Enums.AppSettingType.HideSaveUnsavedItems, service.HideSaveUnsavedItems!.Type);

        Assert.Equal(["General settings", "Server settings"], settings.AppSettingGroups.Select(x => x.GroupName));
        var server = settings.AppSettingGroups[1];
        // The server group shows the host and port of the API the harness started, and offers no
        // commands.
        Assert.Equal("http://127.0.0.1", server.Settings.OfType<StringAppSetting>().Single().Value);
        Assert.Equal(h.ApiPort, server.Settings.OfType<IntegerAppSetting>().Single().Value);
        Assert.False(server.ShowCommands);

        var infoTiles = (BoolAppSetting)settings.AppSettingGroups[0].Settings.Single(x => x.Type == TorleLor.Client.Library.Enums.AppSettingType.ShowInfoTiles);
        Assert.True(infoTiles.Value);
        // Switching the setting off hides the feedback screen's info tile and stores false under
        // "ShowInfoTiles"; reading it with true as default proves the value was written.
        infoTiles.Value = false;
        await ClientHarness.WaitUntil(() => !feedback.MainInfoTileVisible);
        Assert.False(await h.Get<IStorageService>().GetBool("ShowInfoTiles", true));

        // A screen opened afterwards applies the stored choice on navigation.
        var help = h.Get<HelpViewModel>();
        // The help screen is opened only now and picks up the stored choice in OnNavigation.
        help.OnNavigation(null);
        Assert.False(help.MainInfoTileVisible);
        Assert.Equal("General help", help.ViewModelTitle);
    }

    [Fact]
    public async Task Workflows_ListsTheNamedEnglishPagesOfTheHelpExtractedAtStart()
    {
        await using var h = await ClientHarness.StartAsync();
        var en = Path.Combine(h.HelpFolder, "html", "en", "workflows");
        Directory.CreateDirectory(en);
        // A page written before extraction; its disappearance shows the extraction replaced the
        // folder's contents.
        File.WriteAllText(Path.Combine(en, "stale.html"), WorkflowPage("Left from an older version"));

        // Settings load first at start; they extract the help into Paths:HelpFiles.
        await h.Get<ISettingsService>().LoadSettings(null, int.MaxValue);
        Assert.False(File.Exists(Path.Combine(en, "stale.html")));
        File.WriteAllText(Path.Combine(en, "import-data.html"), WorkflowPage("Import measured data"));
        // A page without name meta tags, and a German page under de, both left out of the list.
        File.WriteAllText(Path.Combine(en, "draft.html"), "<html><head><title>Draft</title></head></html>");
        var de = Directory.CreateDirectory(Path.Combine(h.HelpFolder, "html", "de", "workflows")).FullName;
        File.WriteAllText(Path.Combine(de, "daten.html"), WorkflowPage("Messdaten importieren"));

        var workflows = h.Get<WorkflowsViewModel>();
        workflows.OnNavigation(null);
        // At least two workflows: one from the extracted help and the page written above.
        await ClientHarness.WaitUntil(() => workflows.CurrentWorkflows.Count >= 2);

        var listed = workflows.CurrentWorkflows.OrderBy(x => x.Name).ToList();
        // "Run a first simulation" comes from the extracted help, with its group "Getting started"
        // and its path under the English folder.
        Assert.Equal(["Import measured data", "Run a first simulation"], listed.Select(x => x.Name));
        Assert.Equal("Getting started", listed[1].Group);
        Assert.Equal(Path.Combine(en, "first-simulation.html"), listed[1].AbsolutePath);
        Assert.False(workflows.WorkflowIsSelected);
    }

    [Fact]
    public async Task Feedback_BlankTextIsNotSent_SentFeedbackReachesTheApiAndLocksTheForm()
    {
        await using var h = await ClientHarness.StartAsync();
        var feedback = h.Get<FeedbackViewModel>();
        var received = h.Api!.Services.GetRequiredService<ApiStore>().Feedback;

        // Nothing was typed, so nothing reaches the API and sending stays allowed.
        await feedback.SendFeedbackEmailCommand.ExecuteAsync(null);
        Assert.Empty(received);
        Assert.True(feedback.IsFeedbackAllowed);

        feedback.FeedbackContent = "The map opens slowly";
        await feedback.SendFeedbackEmailCommand.ExecuteAsync(null);
        var sent = Assert.Single(received);
        // The header is filled in though the test set none.
        Assert.Equal(("EnergyBuilder: Feedback", "The map opens slowly"), (sent.FeedbackHeader, sent.FeedbackContent));
        Assert.Contains("Feedback sent!", h.Messages);
        Assert.False(feedback.IsFeedbackAllowed);
        // After sending, the form stays locked until a time more than a minute from now.
        Assert.True(feedback.FeedbackUnavailableUntilDate > DateTime.Now.AddMinutes(1));

        await feedback.ResetTextFieldsCommand.ExecuteAsync(null);
        Assert.Equal(("", ""), (feedback.FeedbackHeader, feedback.FeedbackContent));
    }

    [Fact]
    public async Task NotificationDetails_OpenFromAFailedFetch_CopyToClipboard_AndGoBack()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = h.Get<MainViewModel>();
        var start = (StartUpViewModel)main.ActiveViewModel;
        await ClientHarness.WaitUntil(() => start.WasUpdatedBefore);
        // With the API stopped, the next fetch fails and raises the notification used below.
        await h.StopApiAsync();

        await h.Get<ISimulationResourceCacheService>().UpdateSimulationDefinitions();
        var error = h.Shown.Single(x => x.Message == "Error while fetching simulations");
        // The details screen is shown first and given its notification afterwards, so the wait
        // checks both.
        error.ShowDetailsCommand.Execute(null);
        // The screen is shown, then handed its payload.
        await ClientHarness.WaitUntil(() => main.ActiveViewModel is NotificationDetailViewModel { Notification: not null });

        var details = (NotificationDetailViewModel)main.ActiveViewModel;
        Assert.Same(error, details.Notification);
        Assert.Same(error.Details, details.Details);
        // The start screen was left for the details, so a back entry exists.
        Assert.True(main.CanNavigateBack);

        details.CopyToClipboardCommand.Execute(details.Details.DetailMessage);
        Assert.Equal([details.Details.DetailMessage], h.Clipboard.Copied);
        Assert.Contains("Copied to clipboard", h.Messages);

        // Going back returns to the same start screen instance.
        details.NavigateBackCommand.Execute(null);
        Assert.Same(start, main.ActiveViewModel);
    }
}
