/*
 * Asks the user, asynchronously, about a reached macro instance limit or unsaved page information
 * and returns a YesNoCancelDialogResult.
 */
using SiMon_Common.Messages.Async;

namespace TorleLor.Editor.Interfaces.Services;

public interface IMacroEditorDialogService
{
    Task<YesNoCancelDialogResult> SendMacroInstanceLimitReachedMessage(int limit);
    Task<YesNoCancelDialogResult> AskUserHowToProceedWithUnsavedEditorPageInformation();
}
