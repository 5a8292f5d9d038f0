/*
 * Wraps the basic dialog service with two fixed yes/no/cancel prompts for the macro editor and
 * hands back only the user's choice. Both prompts focus the positive button, use Yes as the
 * default answer and show an information icon.
 */
using SiMon_Common.Enums;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Services;

public class MacroEditorDialogService : IMacroEditorDialogService
{
    private readonly IBasicDialogService _DialogService;

    public MacroEditorDialogService(IBasicDialogService dialogService)
    {
        _DialogService = dialogService;
    }

    public async Task<YesNoCancelDialogResult> SendMacroInstanceLimitReachedMessage(int limit)
    {
        // The limit is shown as given. The question asks whether to show where the existing
        // instances are, so Yes means the caller should present those details.
        YesNoCancelMessageResults messageResult = await _DialogService.SendYesNoCancelRequest(
            title: "Limit reached",
            message: $"Cannot create macro instance, since the limit has been reached (limit: {limit} instance(s)). {Environment.NewLine}Do you want more details about the location of the instances?",
            messageIdentifier: "macroeditor_show_more_details_about_macro_occurences",
            buttonFocus: YesNoCancelDialogButtonFocus.Positive,
            defaultAnswer: YesNoCancelDialogResult.Yes,
            iconKind: DialogIconKind.Information);

        return messageResult.Result;
    }

    public async Task<YesNoCancelDialogResult> AskUserHowToProceedWithUnsavedEditorPageInformation()
    {
        YesNoCancelMessageResults result = await _DialogService.SendYesNoCancelRequest(
            title: "Unsaved property changes",
            message: "Do you want to save your unsaved property changes?",
            messageIdentifier: "macroeditor_save_unsaved_page_properties",
            buttonFocus: YesNoCancelDialogButtonFocus.Positive,
            defaultAnswer: YesNoCancelDialogResult.Yes,
            iconKind: DialogIconKind.Information);

        // Returns the raw answer. What Yes, No or Cancel do with the unsaved page properties is
        // left to the caller.
        return result.Result;
    }
}
