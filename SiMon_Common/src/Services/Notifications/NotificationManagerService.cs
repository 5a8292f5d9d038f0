/*
 * Creates notifications, keeps them in an observable collection for display, and removes them
 * again when they are hidden. Requests come in two ways: as direct calls to the Show methods, or
 * as messenger messages. Each Receive handler forwards a message to the matching Show method and,
 * for request messages, replies with the controller it returns. InsertNotification adds a
 * notification on the dispatcher and subscribes to its Hiding, StartHiding and DetailsRequest
 * events. Those events lead either to immediate removal or to a fade-out delay and then removal,
 * and RemoveNotification unsubscribes the events again.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A service for managing <see cref="Notification"/>.
    /// </summary>
    public partial class NotificationManagerService : ObservableRecipient, INotificationManagerService, 
        IRecipient<ProgressNotificationMessage>,
        IRecipient<DeterminedProgressNotificationMessage>,
        IRecipient<IndeterminedProgressNotificationMessage>,
        IRecipient<TextNotificationMessage>,
        IRecipient<ConfirmCancelNotificationMessage>,
        IRecipient<YesNoCancelNotificationMessage>
    {
        #region Fields 

        private readonly INotificationDetailHandler _NotificationDetailHandler;
        private readonly IDispatcherService _DispatcherService;
        /// <summary>
        /// The fade-out wait in milliseconds between marking a notification as hiding and removing
        /// it; it defaults to 125.
        /// </summary>
        [ObservableProperty]
        private int _FadeoutDuration = 125;
        /// <summary>
        /// Read at each insertion, so changing it only affects notifications added afterwards.
        /// </summary>
        [ObservableProperty]
        private NotificationManagerInsertDirection _InsertDirection = NotificationManagerInsertDirection.TopToBottom;
        #endregion

        #region Properties 

        /// <summary>
        /// Changed only inside dispatcher calls, so views bound to it see the changes on the
        /// dispatcher thread.
        /// </summary>
        public ObservableCollection<Notification> Notifications { get; }

        #endregion

        #region Constructors 

        public NotificationManagerService(INotificationDetailHandler notificationDetailHandler, IDispatcherService dispatcherService, IMessenger messenger) : base(messenger)
        {
            // Activating the ObservableRecipient registers every IRecipient handler with the
            // messenger passed to the base class; without this, none of the messages below would
            // arrive.
            IsActive = true;
            _NotificationDetailHandler = notificationDetailHandler;
            _DispatcherService = dispatcherService;
            Notifications = new ObservableCollection<Notification>();
        }

        #endregion
        #region Methods 

        /// <summary>
        /// The cast selects the ProgressNotificationMessage overload, so an indetermined message
        /// gets the same handling and reply as a plain progress message with its IsIndetermined
        /// flag.
        /// </summary>
        public void Receive(IndeterminedProgressNotificationMessage message) => Receive((ProgressNotificationMessage)message);

        public void Receive(ProgressNotificationMessage message) => message.Reply(ShowProgress(message.Header, message.Message, message.IsIndetermined, message.Arguments)); 
        public void Receive(DeterminedProgressNotificationMessage message) => message.Reply(ShowDeterminedProgress(message.Header, message.Message, message.Arguments)); 
        /// <summary>
        /// A text notification is fire-and-forget, so nothing is replied.
        /// </summary>
        public void Receive(TextNotificationMessage message) => ShowTextNotification(message.Header, message.Message, message.NotificationType, message.Arguments);
        public void Receive(ConfirmCancelNotificationMessage message) => message.Reply(ShowConfirmCancel(message.Header, message.Message, message.Arguments));
        public void Receive(YesNoCancelNotificationMessage message) => message.Reply(ShowYesNoCancel(message.Header, message.Message, message.Arguments));


        private void InsertNotification(Notification notification)
        {
            
            _DispatcherService.Invoke(() =>
            {
                // TopToBottom appends, so the newest notification is last; BottomToTop inserts at
                // index 0, so the newest is first.
                switch (InsertDirection)
                    {
                        case NotificationManagerInsertDirection.TopToBottom:
                            Notifications.Add(notification);
                            break;
                        case NotificationManagerInsertDirection.BottomToTop:
                            Notifications.Insert(0, notification);
                            break;
                    }
            });

            // From here on, the notification's own hide and details requests are routed to this
            // service.
            notification.Hiding += Notification_Hiding;
            notification.StartHiding += Notification_StartHiding;
            notification.DetailsRequest += Notification_DetailsRequest;
        }

        /// <summary>
        /// Removes the notification from the collection and flags it as hidden. The flag lets a
        /// pending auto-hide see that nothing is left to do.
        /// </summary>
        private void RemoveNotification(Notification notification)
        {
            _DispatcherService.Invoke(() => Notifications.Remove(notification));
            notification.IsHidden = true;

            // Unsubscribing means any later events raised by the removed notification are ignored
            // by this service.
            CleanUpAfterMessageWasHidden(notification);
        }

        private void CleanUpAfterMessageWasHidden(Notification notification)
        {
            notification.Hiding -= Notification_Hiding;
            notification.StartHiding -= Notification_StartHiding;
            notification.DetailsRequest -= Notification_DetailsRequest;
        }

        /// <summary>
        /// Starts hiding a <see cref="Notification"/> after a delay.
        /// The notification is only hidden if its <see cref="Notification.HideNotification"/> method was not called after this
        /// method was called.
        /// </summary>
        /// <param name="notification">The notification to hide.</param>
        /// <param name="delay">The delay (in milliseconds).</param>
        /// <returns></returns>
        private async Task StartHidingNotificationAfterDelay(Notification notification, int delay)
        {
            // This runs on the thread pool via Task.Run from ShowTextNotification, so waiting here
            // does not block the caller.
            await Task.Delay(delay);
            // notification was already started to hide => we don't need to call it again
            if (notification.HidingHasStarted) return;
            // notification might already be hidden, e.g. HideNotification was called => we don't need to call it again
            if (notification.IsHidden) return;
            // we might run in to a race-condition here since notification.IsHidden might be set to true AFTER we checked it
            // but StartHidingNotification will also not do anything in this case

            await StartHidingNotification(notification);
        }

        /// <summary>
        /// Hides a <see cref="Notification"/> abrupt without playing any hide-animation.
        /// </summary>
        /// <param name="notification">The notification to hide.</param>
        private void HideNotification(Notification notification)
        {
            // Removes the notification without waiting for FadeoutDuration, so no fade-out delay
            // is applied.
            _DispatcherService.Invoke(() => RemoveNotification(notification));
        }

        /// <summary>
        /// Starts hiding a <see cref="Notification"/> by playing its hide-animation.
        /// After the animation has finished, the notification will be hidden.
        /// </summary>
        /// <param name="notification">The notification to hide.</param>
        private async Task StartHidingNotification(Notification notification)
        {
            // The async lambda is passed as an Action, so it returns to the dispatcher at its
            // first await. The removal then runs as a continuation once FadeoutDuration has
            // elapsed.
            await _DispatcherService.InvokeAsync(new Action(async () =>
            {
                // Setting this flag first makes a pending StartHidingNotificationAfterDelay return
                // without starting a second hide.
                notification.HidingHasStarted = true;
                // wait until hiding view is finished
                await Task.Delay(FadeoutDuration);

                RemoveNotification(notification);
            }));
        }

        /// <summary>
        /// Raised by the notification when it asks to be hidden immediately; senders that are not a
        /// Notification are ignored.
        /// </summary>
        private void Notification_Hiding(object? sender, EventArgs e)
        {
            if (sender is not Notification notification) return;

            HideNotification(notification);
        }

        /// <summary>
        /// Raised when the notification asks to be hidden with its fade-out; it is async void
        /// because it is an event handler.
        /// </summary>
        private async void Notification_StartHiding(object? sender, EventArgs e)
        {
            if (sender is not Notification notification) return;
            await StartHidingNotification(notification);
        }

        /// <summary>
        /// When a notification's details are requested, the details are handled and the
        /// notification is then faded out.
        /// </summary>
        private async void Notification_DetailsRequest(object? sender, EventArgs e)
        {
            if (sender is not Notification notif)
                return;

            var notificationDetails = notif.Details;
            // A notification without details has nothing to show, so it is also left visible.
            if (notificationDetails == null)
                return;

            // Custom-action details start and await their task if it is still in the Created
            // state; any other details are sent as a switch-content message with the notification
            // and its details.
            await _NotificationDetailHandler.HandleDetailsForNotification(notif, notificationDetails);
            // The notification is faded out only after the details handling has completed.
            await StartHidingNotification(notif);
        }

        /// <summary>
        /// Creates a determined progress notification; the returned controller wraps the same
        /// instance, so UpdateStatus calls change the displayed notification.
        /// </summary>
        public DeterminedProgressNotificationController ShowDeterminedProgress(string header, string message, NotificationArgs? args = null)
        {
            // Leaving args null uses NotificationArgs.Default, so the header is shown.
            args ??= NotificationArgs.Default;
            var notification = new DeterminedProgressNotification()
            {
                Message = message,
                Header = header,
                HasHeader = args.ShowHeader,
            };

            InsertNotification(notification);

            var controller = new DeterminedProgressNotificationController(notification);
            return controller;
        }


        public ProgressNotificationController ShowIndeterminedProgress(string header, string message, NotificationArgs? args = null)
        {
            return ShowProgress(header, message, true, args);
        }


        /// <summary>
        /// Chooses the notification type from isIndetermined. For example, ShowProgress("Copy",
        /// "Copying", false) creates a DeterminedProgressNotification with IsIndetermined false.
        /// </summary>
        public ProgressNotificationController ShowProgress(string header, string message, bool isIndetermined, NotificationArgs? args = null)
        {
            args ??= NotificationArgs.Default;
            ProgressNotification notification = (!isIndetermined) ? new DeterminedProgressNotification() : new IndeterminedProgressNotification();
            notification.Message = message;
            notification.Header = header;
            notification.IsIndetermined = isIndetermined;
            notification.HasHeader = args.ShowHeader;

            InsertNotification(notification);

            // Determined progress returns a controller that can update the percentage.
            if (notification is DeterminedProgressNotification determinedNotification)
                return new DeterminedProgressNotificationController(determinedNotification);
            // Indetermined notifications get a plain ProgressNotificationController that can still
            // call SetFinished but cannot set a percentage.
            return new ProgressNotificationController(notification);
        }

        public void ShowInformation(string header, string message, TextNotificationArgs? args = null)
        {
            ShowTextNotification(header, message, NotificationType.Information, args);
        }

        public void ShowWarning(string header, string message, TextNotificationArgs? args = null)
        {
            ShowTextNotification(header, message, NotificationType.Warning, args);
        }

        public void ShowError(string header, string message, TextNotificationArgs? args = null)
        {
            ShowTextNotification(header, message, NotificationType.Error, args);
        }

        public void ShowSuccess(string header, string message, TextNotificationArgs? args = null)
        {
            ShowTextNotification(header, message, NotificationType.Success, args);
        }

        /// <summary>
        /// All four public text methods funnel into this method, differing only in the
        /// NotificationType.
        /// </summary>
        private void ShowTextNotification(string header, string message, NotificationType notificationType, TextNotificationArgs? args = null)
        {
            args ??= TextNotificationArgs.Default;

            var notification = new TextNotification()
            {
                Message = message,
                HasHeader = args.ShowHeader,
                Header = header,
                NotificationType = notificationType,
                ShowIcon = args.ShowIcon
            };

            // Details are only attached when given, so a notification without details leaves the
            // details request with nothing to handle.
            if (args.Details != null)
            {
                notification.SetDetails(args.Details, args.DetailsDescription);
            }

            // Auto-hiding needs both the flag and a positive delay. For example,
            // HideAfterMilliseconds = 0 keeps the notification until it is hidden by other means.
            // The task is not awaited, so this method returns at once.
            if (args.HideAutomatically && args.HideAfterMilliseconds > 0)
            {
                // don't wait for StartHiding call, start hiding afterwards, but also allow user to remove the message early
#pragma warning disable CS4014
                Task.Run(async () => await StartHidingNotificationAfterDelay(notification, args.HideAfterMilliseconds));
#pragma warning restore CS4014
            }

            InsertNotification(notification);
        }

        /// <summary>
        /// The caller or the Receive handler gets a QuestionNotificationController wrapping the
        /// confirm/cancel notification.
        /// </summary>
        public QuestionNotificationController ShowConfirmCancel(string header, string message, NotificationArgs? args = null)
        {
            args ??= NotificationArgs.Default;

            var confirmNotification = new ConfirmCancelNotification
            {
                Header = header,
                Message = message,
                HasHeader = args.ShowHeader
            };

            InsertNotification(confirmNotification);
            return new QuestionNotificationController(confirmNotification);
        }

        /// <summary>
        /// Same as ShowConfirmCancel, but with a yes/no/cancel notification.
        /// </summary>
        public QuestionNotificationController ShowYesNoCancel(string header, string message, NotificationArgs? args = null)
        {
            args ??= NotificationArgs.Default;

            var confirmNotification = new YesNoCancelNotification
            {
                Header = header,
                Message = message,
                HasHeader = args.ShowHeader
            };

            InsertNotification(confirmNotification);
            return new QuestionNotificationController(confirmNotification);
        }
        #endregion
    }

    /// <summary>
    /// Registers the notification services with a dependency injection container.
    /// </summary>
    public static class NotificationServiceExtensions
    {
        public static IServiceCollection AddNotificationManager<TNotificationViewModel>(this IServiceCollection services) where TNotificationViewModel : BaseNotificationDetailViewModel
        {
            // A single service instance holds the one notification collection. Its constructor
            // also needs IDispatcherService and IMessenger, which this method does not register.
            services.AddSingleton<INotificationManagerService, NotificationManagerService>();
            services.AddSingleton<INotificationDetailHandler, NotificationDetailHandler>();

            services.AddTransient<TNotificationViewModel>();
            // Resolving BaseNotificationDetailViewModel yields a new TNotificationViewModel, so
            // the caller's type stands in for the base type.
            services.AddTransient<BaseNotificationDetailViewModel>(provider => provider.GetRequiredService<TNotificationViewModel>());

            return services;
        }
    }
}
