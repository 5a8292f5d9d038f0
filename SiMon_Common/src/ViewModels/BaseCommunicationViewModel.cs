/*
 * Gives view models one-call access to notifications, questions and the activity log, all taken
 * from a single communication service at construction. Message-only overloads fill in a fixed
 * header and mostly headerless args, while header overloads pass args on as given. Warnings and
 * errors made without args stay visible until dismissed. Most async variants only await an already
 * finished task, so they run synchronously up to the notification call; the question helpers
 * instead wait on the user's choice.
 */
using System.Threading.Tasks;
using OneOf.Types;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using SiMon_Classes;

namespace SiMon_Common.ViewModels;

public class BaseCommunicationViewModel : BaseViewModel
{
	/// <summary>
	/// Messenger, dialogs, notifications and activity log all come from the same service, so a
	/// derived view model needs only this one dependency.
	/// </summary>
	public BaseCommunicationViewModel(ICommunicationService communicationService)
		: base(communicationService.Messenger)
	{
		Communication = communicationService;

		Dialogs = communicationService.Dialogs;

		Notifications = communicationService.Notifications;

		ActivityLog = communicationService.ActivityLog;
	}

	public ICommunicationService Communication { get; }
	public IBasicDialogService Dialogs { get; }
	public INotificationManagerService Notifications { get; }
	public IActivityLogService ActivityLog { get; }

	/// <summary>
	/// Headerless is used only when the caller gave no args; supplied args are kept even if they
	/// show a header.
	/// </summary>
	static TextNotificationArgs ArgsOrHeaderless(TextNotificationArgs? args = null) => args ?? TextNotificationArgs.Headerless;

	#region PROGRESS NOTIFICATIONS
	/// <summary>
	/// Passes an empty header with headerless args so only the message shows; the header overload
	/// below passes null args and leaves that choice to the notification manager.
	/// </summary>
	protected DeterminedProgressNotificationController ShowDeterminedProgress(string message) => Notifications.ShowDeterminedProgress("", message, NotificationArgs.Headerless);

	protected DeterminedProgressNotificationController ShowDeterminedProgress(string header, string message) => Notifications.ShowDeterminedProgress(header, message, null);

	protected async Task<DeterminedProgressNotificationController> ShowDeterminedProgressAsync(string header, string message)
	{
		// Awaiting a completed task does not yield, so the controller is created on the calling
		// thread.
		await Task.CompletedTask;
		return ShowDeterminedProgress(header, message);
	}
	protected async Task<DeterminedProgressNotificationController> ShowDeterminedProgressAsync(string message)
	{
		await Task.CompletedTask;
		return ShowDeterminedProgress(message);
	}

	protected ProgressNotificationController ShowIndeterminedProgress(string message) => Notifications.ShowIndeterminedProgress("", message, NotificationArgs.Headerless);

	protected ProgressNotificationController ShowIndeterminedProgress(string header, string message) => Notifications.ShowIndeterminedProgress(header, message, null);

	protected async Task<ProgressNotificationController> ShowIndeterminedProgressAsync(string message)
	{
		await Task.CompletedTask;
		return ShowIndeterminedProgress(message);
	}
	protected async Task<ProgressNotificationController> ShowIndeterminedProgressAsync(string header, string message)
	{
		await Task.CompletedTask;
		return ShowIndeterminedProgress(header, message);
	}
	#endregion


	#region SYNCHRONOUS NOTIFICATIONS
	/// <summary>
	/// The "Success" header is still passed; whether it shows depends on the args, which default to
	/// headerless.
	/// </summary>
	protected void ShowSuccess(string message, TextNotificationArgs? args = null) => Notifications.ShowSuccess("Success", message, ArgsOrHeaderless(args));

	/// <summary>
	/// Null args go straight through here, unlike the message-only overload.
	/// </summary>
	protected void ShowSuccess(string header, string message, TextNotificationArgs? args = null) => Notifications.ShowSuccess(header, message, args);

	protected void ShowInformation(string message, TextNotificationArgs? args = null) => Notifications.ShowInformation("Information", message, ArgsOrHeaderless(args));

	protected void ShowInformation(string header, string message, TextNotificationArgs? args = null) => Notifications.ShowInformation(header, message, args);

	protected void ShowWarning(string message, TextNotificationArgs? args = null)
	{
		// Only missing args are replaced and set to stay visible; supplied args keep their own
		// HideAutomatically.
		if (args == null)
		{
			args = TextNotificationArgs.Headerless;
			args.HideAutomatically = false;
		}

		Notifications.ShowWarning("Warning", message, args);
	}

	protected void ShowWarning(string header, string message, TextNotificationArgs? args = null)
	{
		// With a header, a fresh args object is built instead of the headerless one, with
		// auto-hide turned off.
		args ??= new TextNotificationArgs() { HideAutomatically = false };

		Notifications.ShowWarning(header, message, args);
	}

	protected void ShowError(string message, TextNotificationArgs? args = null)
	{
		if (args == null)
		{
			args = TextNotificationArgs.Headerless;
			args.HideAutomatically = false;
		}

		Notifications.ShowError("Error", message, args);
	}

	protected void ShowError(string header, string message, TextNotificationArgs? args = null)
	{
		args ??= new TextNotificationArgs() { HideAutomatically = false };

		Notifications.ShowError(header, message, args);
	}
	#endregion

	#region ASYNCHRONOUS NOTIFICATIONS
	protected async Task ShowInformationAsync(string header, string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		Notifications.ShowInformation(header, message, args);
	}
	protected async Task ShowInformationAsync(string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		Notifications.ShowInformation("Information", message, ArgsOrHeaderless(args));
	}

	/// <summary>
	/// When the NoContent message has text it is appended after a colon: "Load failed" with "empty
	/// table" becomes "Load failed: empty table"; a blank message leaves the text as it was.
	/// </summary>
	protected async Task ShowInformationAsync(string message, NoContent noContent)
	{
		await Task.CompletedTask;
		var innerMessage = noContent.Message;
		if (!string.IsNullOrWhiteSpace(innerMessage))
		{
			message += ": " + innerMessage;
		}
		Notifications.ShowInformation("Received no content", message, null);
	}

	/// <summary>
	/// Same rule as the synchronous warning: only missing args become headerless and persistent.
	/// </summary>
	protected async Task ShowWarningAsync(string message, TextNotificationArgs? args = null)
	{
		if (args == null)
		{
			args = TextNotificationArgs.Headerless;
			args.HideAutomatically = false;
		}

		await Task.CompletedTask;
		Notifications.ShowWarning("Warning", message, args);
	}

	protected async Task ShowWarningAsync(string header, string message, TextNotificationArgs? args = null)
	{
		args ??= new TextNotificationArgs() { HideAutomatically = false };

		await Task.CompletedTask;
		Notifications.ShowWarning(header, message, args);
	}

	/// <summary>
	/// Same rule as the synchronous error: only missing args are replaced and kept visible.
	/// </summary>
	protected async Task ShowErrorAsync(string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		ShowError(message, args);
	}

	protected async Task ShowErrorAsync(string header, string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		ShowError(header, message, args);
	}

	/// <summary>
	/// Delegates with the "Error" header and showHeader set to false.
	/// </summary>
	protected async Task ShowErrorAsync(string message, Error<ErrorData> error)
	{
		await ShowErrorAsync("Error", message, error, false);
	}

	protected async Task ShowErrorAsync(string header, string message, Error<ErrorData> error, bool showHeader = true)
	{
		var errorData = error.Value;
		var exception = errorData.Exception;
		NotificationDetails details;
		// An exception gives exception details, otherwise text details of the error message;
		// either way the notification does not hide automatically.
		if (exception != null)
		{
			details = new ExceptionNotificationDetails(errorData.Message, exception);
		}
		else
		{
			details = new TextNotificationDetails(errorData.Message);
		}
		var notificationArgs = new TextNotificationArgs 
		{ 
			Details = details,
			HideAutomatically = false,
			ShowHeader = showHeader
		};
		await Task.CompletedTask;
		Notifications.ShowError(header, message, notificationArgs);
	}

	protected async Task ShowSuccessAsync(string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		Notifications.ShowSuccess("Success", message, ArgsOrHeaderless(args));
	}

	protected async Task ShowSuccessAsync(string header, string message, TextNotificationArgs? args = null)
	{
		await Task.CompletedTask;
		Notifications.ShowSuccess(header, message, args);
	}

	/// <summary>
	/// Shows the question, then runs WaitForSelection through Task.Run, so any waiting for the
	/// answer happens on a pool thread rather than the caller's.
	/// </summary>
	protected async Task<QuestionNotificationResult> ShowConfirmCancelAsync(string header, string message, NotificationArgs? args)
	{
		var questionNotificationController = Notifications.ShowConfirmCancel(header, message, args);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}

	protected async Task<QuestionNotificationResult> ShowConfirmCancelAsync(string header, string message)
	{
		var questionNotificationController = Notifications.ShowConfirmCancel(header, message, null);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}

	/// <summary>
	/// The message-only form uses the fixed header "Confirm?" with headerless args.
	/// </summary>
	protected async Task<QuestionNotificationResult> ShowConfirmCancelAsync(string message)
	{
		var args = NotificationArgs.Headerless;
		var questionNotificationController = Notifications.ShowConfirmCancel("Confirm?", message, args);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}

	protected async Task<QuestionNotificationResult> ShowYesNoCancelAsync(string header, string message, NotificationArgs? args)
	{
		var questionNotificationController = Notifications.ShowYesNoCancel(header, message, args);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}

	protected async Task<QuestionNotificationResult> ShowYesNoCancelAsync(string header, string message)
	{
		var questionNotificationController = Notifications.ShowYesNoCancel(header, message, null);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}

	/// <summary>
	/// The message-only form uses the fixed header "Yes, no?" with headerless args.
	/// </summary>
	protected async Task<QuestionNotificationResult> ShowYesNoCancelAsync(string message)
	{
		var args = NotificationArgs.Headerless;
		var questionNotificationController = Notifications.ShowYesNoCancel("Yes, no?", message, args);
		return await Task.Run(questionNotificationController.WaitForSelection);
	}
	#endregion

	#region LOGGING
	/// <summary>
	/// Unpacks the item's text, priority and timestamp and always asks for a view refresh.
	/// </summary>
	protected void AddToActivityLog(clsDateString loggingItem)
	{
		AddToActivityLog(loggingItem.StringValue, loggingItem.Priority, loggingItem.Timestamp, true);
	}

	protected void AddToActivityLog(string loggingMessage, MessagePriority priority = MessagePriority.Normal, DateTime? timestamp = null, bool refreshView = true)
	{
		ActivityLog.AddToActivityLog(loggingMessage, priority, timestamp, refreshView);
	}

	/// <summary>
	/// Progress&lt;T&gt; captures the synchronization context when it is created, so when this is
	/// called on the UI thread, reports from any thread are logged there, each through the
	/// clsDateString overload.
	/// </summary>
	protected IProgress<clsDateString> GetActivityLogProgress()
	{
		return new Progress<clsDateString>(AddToActivityLog);
	}
	#endregion
}
