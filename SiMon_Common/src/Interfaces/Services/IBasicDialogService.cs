/*
 * Defines the dialog requests a view model can make without knowing the UI: text input, file and
 * folder paths, selections from lists, colors, yes/no/cancel questions, passwords and logins. Most
 * requests are asynchronous and return a result object. The two path requests are the exception
 * and return their result synchronously. The service also exposes the messenger and the dialog
 * owner it works with, and a ShowAnimations switch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using OneOf;
using SiMon_Common.Enums;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;


namespace SiMon_Common.Interfaces.Services;


public interface IBasicDialogService
{
	IMessenger GetMessenger();
	object GetDialogOwner();
	bool ShowAnimations { get; set; }

	Task<InputDialogResult> SendUserInputRequest(string message = "", string title = "", string suggestion = "");
	/// <summary>
	/// File and directory path requests return their result directly rather than as a Task, unlike
	/// the other requests here.
	/// </summary>
	MultipleInputDialogResult SendFilePathRequest(string fileFilter = "", bool allowMultiSelect = false, string startupLocation = null);
	MultipleInputDialogResult SendDirectoryPathRequest(bool allowMultiSelect = false, string startupLocation = null);
	Task<InputDialogResult> SendSimpleSelectionRequest(List<string> possibleChoices, string message = "", string title = "");
	Task<MultipleInputDialogResult> SendValueSelectionRequest(List<string> possibleChoices, List<string> preselectedChoices = null, bool multipleChoicesAllowed = false, string message = "", string title = "");
	/// <summary>
	/// Works on GenericDialogSelectable items rather than strings and returns the chosen items as a
	/// collection.
	/// </summary>
	Task<ObservableCollection<GenericDialogSelectable>> SendGenericSelectionRequest(ObservableCollection<GenericDialogSelectable> possibleChoices, ObservableCollection<GenericDialogSelectable> preselectedChoices = null, bool multipleChoicesAllowed = false, string message = "", string title = "");
	Task<MultipleInputTupleDialogResult> SendValueDescriptionTupleSelectionRequest(List<(string Value, string Description)> possibleChoices, bool multipleChoicesAllowed = false, string message = "", string title = "");
	Task<ColorDialogResult> SendColorSelectionRequest(DialogColor preselectedColor, string message = "", string title = "");
	Task<bool> SendNotification(string title, string message);
	Task SendToast(string message);
	/// <summary>
	/// Unless the caller says otherwise, focus starts on the negative button, defaultAnswer is
	/// Cancel and the icon is a question mark. messageIdentifier names the question alongside the
	/// dontAskMeAgain flag.
	/// </summary>
	Task<YesNoCancelMessageResults> SendYesNoCancelRequest(string title, string message, string messageIdentifier, YesNoCancelDialogButtonFocus buttonFocus = YesNoCancelDialogButtonFocus.Negative, bool dontAskMeAgain = false, YesNoCancelDialogResult defaultAnswer = YesNoCancelDialogResult.Cancel, DialogIconKind iconKind = DialogIconKind.QuestionMark);
	Task<PasswordDialogResult> SendPasswordRequest(string title, string message);
	Task<string> SendNumpadPasswordRequest(bool showInput, Func<string, bool> verificationFunction = null, string passwordIncorrectMessage = "Password incorrect");
	/// <summary>
	/// Returns the entered username and password as a tuple rather than as a result object.
	/// </summary>
	Task<(string username, string password)> SendLoginRequest(string title, string message);
}
