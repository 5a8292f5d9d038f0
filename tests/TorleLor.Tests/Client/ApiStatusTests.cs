using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.Enums;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;

namespace TorleLor.Tests.Client;

/// <summary>
/// The shared collection makes these tests run one after another, not in parallel.
/// </summary>
[Collection("Client")]
public class ApiStatusTests
{
    [Fact]
    public async Task Status_CheckShowsTheRunningApi_DisableBlocksChecks_EnableConnectsAgain()
    {
        await using var h = await ClientHarness.StartAsync();
        var status = h.Get<ApiStatusViewModel>();
        var store = h.Api!.Services.GetRequiredService<ApiStore>();

        await status.CheckStatusCommand.ExecuteAsync(null);
        Assert.Equal(ApiStatus.Online, status.ApiStatus);
        Assert.False(status.HasIssues);
        Assert.Equal(store.RunningSince, status.RunningSince, TimeSpan.FromSeconds(1));
        Assert.True(status.LastHeartbeat > DateTime.Now.AddMinutes(-1));
        Assert.Contains("Connected to api", h.Messages);

        status.DisableApiCommand.Execute(null);
        Assert.True(status.IsDisabled);
        Assert.Equal(ApiStatus.Disabled, status.ApiStatus);
        // While disabled, the check only reports that the API must be enabled first.
        await status.CheckStatusCommand.ExecuteAsync(null);
        Assert.Contains("Api is disabled, enable first", h.Messages);

        await status.EnableApiCommand.ExecuteAsync(null);
        Assert.False(status.IsDisabled);
        Assert.Equal(ApiStatus.Online, status.ApiStatus);
        Assert.Contains("Api connection was successfully enabled", h.Messages);
    }

    [Theory]
    [InlineData(QuestionNotificationResult.Positive, true, ApiStatus.Disabled)]
    [InlineData(QuestionNotificationResult.Negative, false, ApiStatus.Offline)]
    public async Task Status_UnreachableApi_AsksWhetherToStopAutomaticCalls(QuestionNotificationResult answer, bool disabled, ApiStatus expected)
    {
        await using var h = await ClientHarness.StartAsync();
        var status = h.Get<ApiStatusViewModel>();
        await h.StopApiAsync();

        // The check is not awaited here, because it waits on the question until AnswerQuestion
        // finds and answers it.
        var check = status.CheckStatusCommand.ExecuteAsync(null);
        var question = await h.AnswerQuestion(answer);
        await check;

        Assert.Contains("not reachable", question.Message);
        Assert.Equal(disabled, status.IsDisabled);
        Assert.Equal(expected, status.ApiStatus);
        // The refused check shows no "Connected" message.
        Assert.DoesNotContain("Connected to api", h.Messages);
    }

    [Fact]
    public async Task Backup_NamedByTheUser_OfTheChosenKind_CancelledDialogSendsNothing()
    {
        await using var h = await ClientHarness.StartAsync();
        var status = h.Get<ApiStatusViewModel>();
        var backups = h.Api!.Services.GetRequiredService<ApiStore>().Backups;

        Assert.Equal([BackupType.Native, BackupType.Reduced], status.AvailableBackupTypes.Select(x => x.Item));
        // Index 1 of the available types is Reduced.
        status.SelectedContainer = status.AvailableBackupTypes[1];
        h.Dialogs.Script("nightly");
        await status.BackupCommand.ExecuteAsync(null);
        // The script holds one answer, so the second backup's dialog gets an empty script, is
        // cancelled, and sends nothing; both dialogs still count as asked.
        await status.BackupCommand.ExecuteAsync(null);

        var backup = Assert.Single(backups);
        Assert.Equal(("nightly", BackupType.Reduced), (backup.Name, backup.BackupType));
        Assert.Contains("Finished backup", h.Messages);
        Assert.Equal(2, h.Dialogs.Asked.Count);
    }

    [Fact]
    public async Task Backup_UnreachableApi_ReportsFailure()
    {
        await using var h = await ClientHarness.StartAsync();
        var status = h.Get<ApiStatusViewModel>();
        await h.StopApiAsync();

        // A name is given, so the backup request itself reaches the stopped API and fails.
        h.Dialogs.Script("nightly");
        await status.BackupCommand.ExecuteAsync(null);

        Assert.Contains("Backup failed", h.Messages);
    }

    [Fact]
    public async Task Connect_AfterRequestsWereSent_UsesTheNewAddress_AndKeepsTheEditorPages()
    {
        await using var h = await ClientHarness.StartAsync();
        var api = h.Get<ISimulationApiService>();
        Assert.Equal(ApiStatus.Online, await api.CheckStatus(forceHeartbeat: true));
        var userId = Guid.NewGuid();
        // AsT0 holds the created page when adding succeeds.
        var page = (await api.EditorPages.AddNewPageForUser(userId, new EditorPageForCreationDTO("Page 1", ""))).AsT0.Value;

        // The address is set again, here to the same host and port the client was built with,
        // after requests have already gone out.
        api.UpdateHttpClientAddress("http://127.0.0.1", h.ApiPort);

        Assert.Equal(ApiStatus.Online, await api.CheckStatus(forceHeartbeat: true));
        // IsT0 means the page created before the address change is found again.
        Assert.True((await api.EditorPages.GetSingleEditorPageForUser(userId, page.ID)).IsT0);
    }
}
