/*
 * Implements IBasicDialogService without showing any UI: each request finishes at once with a
 * fixed answer and ignores its arguments. Most requests return Cancelled, the selection request
 * returns an empty collection, the login and numpad requests return empty strings, notifications
 * report true and the yes/no/cancel request reports No. The async methods await an already
 * completed task, so their tasks are finished when the caller gets them. The messenger passed in
 * is only stored for GetMessenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Empty;

public class EmptyDialogService( IMessenger messenger ) : IBasicDialogService
{
    /// <summary>
    /// Read only by GetMessenger; none of the request methods send anything through it.
    /// </summary>
    private readonly IMessenger _Messenger = messenger;

    /// <summary>
    /// Can be set, but no method in this class reads it.
    /// </summary>
    public bool ShowAnimations { get; set; } = false;

    /// <summary>
    /// No owner window exists, so callers that need one must handle null.
    /// </summary>
    public object? GetDialogOwner() => null;

    public IMessenger GetMessenger() => _Messenger;

    public async Task<ColorDialogResult> SendColorSelectionRequest( DialogColor preselectedColor, string message = "", string title = "" )
    {
        // Awaiting a completed task does not yield, so the method runs to the end synchronously.
        await Task.CompletedTask;
        // Cancelled is returned as the ColorDialogResult, so callers take their cancel path and
        // preselectedColor is never reported back.
        return new Cancelled();
    }

    /// <summary>
    /// Synchronous, unlike most requests, and cancels whatever allowMultiSelect or startupLocation
    /// are.
    /// </summary>
    public MultipleInputDialogResult SendDirectoryPathRequest( bool allowMultiSelect = false, string? startupLocation = null )
    {
        return new Cancelled();
    }

    public MultipleInputDialogResult SendFilePathRequest( string fileFilter = "", bool allowMultiSelect = false, string? startupLocation = null )
    {
        return new Cancelled();
    }

    public async Task<InputDialogResult> SendSimpleSelectionRequest( List<string> possibleChoices, string message = "", string title = "" )
    {
        await Task.CompletedTask;
        return new Cancelled();
    }

    public async Task<ObservableCollection<GenericDialogSelectable>> SendGenericSelectionRequest( ObservableCollection<GenericDialogSelectable> possibleChoices,
                                                                                     ObservableCollection<GenericDialogSelectable>? preselectedChoices = null,
                                                                                     bool multipleChoicesAllowed = false,
                                                                                     string message = "",
                                                                                     string title = "" )
    {
        await Task.CompletedTask;
        // Returns a new empty collection rather than preselectedChoices, so any preselection is
        // not reported back as chosen.
        return [];
    }

    public async Task<(string username, string password)> SendLoginRequest( string title, string message )
    {
        await Task.CompletedTask;
        // Both parts are empty strings, so a caller receives no credentials from this service.
        return (string.Empty, string.Empty);
    }

    public async Task<bool> SendNotification( string title, string message )
    {
        await Task.CompletedTask;
        // Reports true even though nothing was shown to the user.
        return true;
    }

    public async Task<string> SendNumpadPasswordRequest( bool showInput, Func<string, bool>? verificationFunction = null, string passwordIncorrectMessage = "Password incorrect" )
    {
        await Task.CompletedTask;
        // verificationFunction is never called, and passwordIncorrectMessage is never used.
        return string.Empty;
    }

    public async Task<PasswordDialogResult> SendPasswordRequest( string title, string message )
    {
        await Task.CompletedTask;
        return new Cancelled();
    }

    public async Task SendToast( string message )
    {
        // Nothing is displayed; the task completes immediately.
        await Task.CompletedTask;
    }

    public async Task<InputDialogResult> SendUserInputRequest( string message = "", string title = "", string suggestion = "" )
    {
        await Task.CompletedTask;
        return new Cancelled();
    }

    public async Task<MultipleInputTupleDialogResult> SendValueDescriptionTupleSelectionRequest( List<(string Value, string Description)> possibleChoices,
                                                                                        bool multipleChoicesAllowed = false,
                                                                                        string message = "",
                                                                                        string title = "" )
    {
        await Task.CompletedTask;
        return new Cancelled();
    }

    public async Task<MultipleInputDialogResult> SendValueSelectionRequest( List<string> possibleChoices,
                                                                            List<string>? preselectedChoices = null,
                                                                            bool multipleChoicesAllowed = false,
                                                                            string message = "",
                                                                            string title = "" )
    {
        await Task.CompletedTask;
        return new Cancelled();
    }

    public async Task<YesNoCancelMessageResults> SendYesNoCancelRequest( string title,
                                                            string message,
                                                            string messageIdentifier,
                                                            YesNoCancelDialogButtonFocus buttonFocus = YesNoCancelDialogButtonFocus.Positive,
                                                            bool dontAskMeAgain = false,
                                                            YesNoCancelDialogResult defaultAnswer = YesNoCancelDialogResult.Yes,
                                                            DialogIconKind iconKind = DialogIconKind.QuestionMark )
    {
        await Task.CompletedTask;
        // Always No with a false second value, so defaultAnswer, dontAskMeAgain and
        // messageIdentifier have no effect; even with defaultAnswer left at Yes, the caller still
        // gets No.
        return new YesNoCancelMessageResults( YesNoCancelDialogResult.No, false );
    }

}
