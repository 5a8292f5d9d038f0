/*
 * Tests the notification manager as resolved from a service collection, together with its own
 * messenger and the default dispatcher. Messages sent on the messenger create notifications,
 * replies come back through the message response, and hiding removes a notification
 * asynchronously, which is why tests poll with WaitUntil. Each test gets a fresh class instance
 * and so a fresh messenger and manager. Further cases cover automatic hiding, concurrent use,
 * insert direction, detail actions, progress notifications and the activity log.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;
using SiMon_Common.Services.Notifications;
using SiMon_Common.ViewModels;

namespace TorleLor.Tests.Common;

public class NotificationManagerTests
{
    // Only the type argument of AddNotificationManager; never resolved here.
    private sealed class DetailViewModel(ICommunicationService communication) : BaseNotificationDetailViewModel(communication);

    /// <summary>
    /// Registered as a singleton so that the manager listens on this very messenger.
    /// </summary>
    private readonly IMessenger _Messenger = new StrongReferenceMessenger();
    private readonly INotificationManagerService _Manager;

    // Registered as 003's Bootstrapper does: default dispatcher, messenger, AddNotificationManager.
    public NotificationManagerTests()
    {
        var services = new ServiceCollection();
        services.AddSingleton(_Messenger);
        services.AddSingleton<IDispatcherService, DefaultDispatcherService>();
        services.AddNotificationManager<DetailViewModel>();
        _Manager = services.BuildServiceProvider().GetRequiredService<INotificationManagerService>();
        // With no fade-out, hidden notifications leave without waiting for an animation, which
        // keeps the polling short.
        _Manager.FadeoutDuration = 0;
    }

    /// <summary>
    /// Turns automatic hiding off, so the notification stays until it is removed.
    /// </summary>
    private static readonly TextNotificationArgs Sticky = new() { HideAutomatically = false };

    /// <summary>
    /// Polls every 10 ms for up to 5 seconds, then asserts once more so that a timeout fails with a
    /// message instead of passing silently.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(5);
        while (!condition() && DateTime.UtcNow < deadline) await Task.Delay(10);
        Assert.True(condition(), "condition not met within 5 s");
    }

    [Fact]
    public async Task TextMessage_ShowsANotification_ThatLeavesWhenTheUserHidesIt()
    {
        // With automatic hiding off, only hiding by the user removes this notification.
        _Messenger.Send(new TextNotificationMessage("Import", "3 lines skipped", NotificationType.Warning,
            showIcon: true, showHeader: false, hideAutomatically: false, hideAfterMilliseconds: 0));

        // The notification must already be in the list when Send returns.
        var notification = Assert.IsType<TextNotification>(Assert.Single(_Manager.Notifications));
        Assert.Equal(("Import", "3 lines skipped", NotificationType.Warning, true, false),
            (notification.Header, notification.Message, notification.NotificationType, notification.ShowIcon, notification.HasHeader));

        // Hiding starts here but removal completes later, hence the wait.
        notification.StartHidingNotificationCommand.Execute(null);

        await WaitUntil(() => _Manager.Notifications.Count == 0);
        Assert.True(notification.IsHidden);
    }

    [Fact]
    public async Task TextNotification_HidesItselfOnlyWithTheFlagAndAPositiveDelay()
    {
        // Only the last notification has the flag on and a positive delay: the first has the flag
        // off and the second a delay of 0.
        _Manager.ShowInformation("kept", "flag off", new TextNotificationArgs { HideAutomatically = false, HideAfterMilliseconds = 20 });
        _Manager.ShowInformation("kept", "no delay", new TextNotificationArgs { HideAfterMilliseconds = 0 });
        _Manager.ShowSuccess("gone", "auto", new TextNotificationArgs { HideAfterMilliseconds = 20 });

        await WaitUntil(() => _Manager.Notifications.All(x => x.Header != "gone"));
        // The extra pause makes sure the other two really stay rather than leaving later.
        await Task.Delay(200);
        Assert.Equal(["flag off", "no delay"], _Manager.Notifications.Select(x => x.Message));
    }

    [Fact]
    public async Task NotificationsShownAndHiddenFromManyThreads_AllLeave()
    {
        // Two thousand notifications, each hiding after 1 ms, are shown from pool threads, and
        // every one must leave the list.
        await Task.WhenAll(Enumerable.Range(0, 2000).Select(_ => Task.Run(() =>
            _Manager.ShowSuccess("saved", "", new TextNotificationArgs { HideAfterMilliseconds = 1 }))));

        await WaitUntil(() => _Manager.Notifications.Count == 0);
    }

    [Theory]
    [InlineData(NotificationManagerInsertDirection.TopToBottom, "second")]
    [InlineData(NotificationManagerInsertDirection.BottomToTop, "first")]
    public void InsertDirection_DecidesWhereTheNewestGoes(NotificationManagerInsertDirection direction, string last)
    {
        // TopToBottom appends the newest at the end, while BottomToTop puts it at the front, so
        // first ends up last.
        _Manager.InsertDirection = direction;

        _Manager.ShowError("first", "", Sticky);
        _Manager.ShowError("second", "", Sticky);

        Assert.Equal(last, _Manager.Notifications[^1].Header);
    }

    [Fact]
    public async Task YesNoCancelMessage_RepliesWithAController_ThatReturnsTheAnswer()
    {
        // The message is answered through its Response, which carries a controller for the
        // question.
        var controller = _Messenger.Send(new YesNoCancelNotificationMessage("Save?", "Unsaved changes")).Response;
        var question = controller.Notification;
        Assert.Same(question, Assert.Single(_Manager.Notifications));
        Assert.True(question.HasNegativeOption);

        // The wait starts on another task before the answer is set, so the answer has to reach a
        // waiter that is already running.
        var answer = Task.Run(controller.WaitForSelection);
        question.SetResultCommand.Execute(QuestionNotificationResult.Negative);

        // Racing against a 5-second delay makes a missing answer fail the test instead of hanging
        // it.
        Assert.Same(answer, await Task.WhenAny(answer, Task.Delay(5000)));
        Assert.Equal(QuestionNotificationResult.Negative, await answer);
        await WaitUntil(() => _Manager.Notifications.Count == 0);
    }

    [Fact]
    public async Task Details_CustomActionRunsWhenRequested_ThenTheNotificationLeaves()
    {
        var ran = false;
        // The custom action is an unstarted Task that runs only when the details are requested.
        _Manager.ShowError("Failed", "", new TextNotificationArgs
        {
            HideAutomatically = false,
            Details = new CustomActionNotificationDetails(new Task(() => ran = true)),
            DetailsDescription = "Retry"
        });
        var notification = Assert.Single(_Manager.Notifications);
        Assert.Equal("Retry", notification.DetailDescription);

        notification.ShowDetailsCommand.Execute(null);

        await WaitUntil(() => _Manager.Notifications.Count == 0);
        Assert.True(ran);
    }

    [Fact]
    public void DeterminedProgress_ClampsThePercentage_AFailureFinishesAsError_HideRemoves()
    {
        var controller = _Manager.ShowDeterminedProgress("Import", "running");
        var notification = controller.Notification;

        // 3 of 12 gives 25 percent, checked to 9 decimal places.
        controller.UpdateStatus(3, 12);
        Assert.Equal(25, notification.CurrentProgress, 9);
        // 13 of 12 is clamped to 100, a single value of -5 to 0, and a total of 0 gives 0 instead
        // of a division by zero.
        controller.UpdateStatus(13, 12);
        Assert.Equal(100, notification.CurrentProgress);
        controller.UpdateStatus(-5.0);
        Assert.Equal(0, notification.CurrentProgress);
        controller.UpdateStatus(4, 0);
        Assert.Equal(0, notification.CurrentProgress);

        // A failure replaces the message, turns the type to Error and hides the header.
        controller.SetFinished(success: false, "Import failed");

        Assert.Equal((true, false, "Import failed", NotificationType.Error, false), (notification.HasFinished,
            notification.Success, notification.Message, notification.NotificationType, notification.HasHeader));
        // A failure stays until hidden; the controller removes it at once, without fade-out.
        Assert.Single(_Manager.Notifications);
        // Hiding through the controller removes the notification at once.
        controller.HideNotification();
        Assert.Empty(_Manager.Notifications);
    }

    [Fact]
    public async Task Details_CustomActionRequestedTwice_RunsOnceWithoutThrowing()
    {
        var runs = 0;
        // The same unstarted Task is passed twice, and a Task can be started only once.
        var details = new CustomActionNotificationDetails(new Task(() => Interlocked.Increment(ref runs)));

        await NotificationDetailHandler.HandleCustomAction(details);
        await NotificationDetailHandler.HandleCustomAction(details);

        // The second request neither throws nor runs the action again.
        Assert.Equal(1, runs);
    }

    [Fact]
    public void ActivityLog_KeepsTheEntriesItWasGiven()
    {
        // Entries added to the log are kept and returned as given.
        var log = new TracingActivityLogService();

        log.AddToActivityLog("Import finished");

        Assert.Equal("Import finished", Assert.Single(log.ActivityLogItems).StringValue);
    }
}
