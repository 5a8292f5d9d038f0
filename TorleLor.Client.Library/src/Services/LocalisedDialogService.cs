/*
 * Wraps the basic dialog service with the prompts for simulation definitions, taking titles and
 * bodies from localised resources and reducing each yes/no/cancel reply to the chosen button.
 */
namespace TorleLor.Client.Library.Services;

using Interfaces.Services;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;

public class LocalisedDialogService : ILocalisedDialogService
{
    public LocalisedDialogService(IBasicDialogService dialogService)
    {
        Dialogs = dialogService;
    }

    public IBasicDialogService Dialogs { get; }

    public async Task<InputDialogResult> RequestDefinitionIdentifier()
    {
        // The input request takes the body before the title, and the input starts empty.
        return await Dialogs.SendUserInputRequest(
            Resources.Resources.SimulationDefinition_Dialog_Body_RequestIdentifierInput,
            Resources.Resources.SimulationDefinition_Dialog_Title_RequestIdentifierInput,
            "");
    }

    public async Task<YesNoCancelDialogResult> ConfirmDeletingAllDefinitions()
    {
        // Yes/no/cancel requests take the title before the body, the reverse of the input request.
        YesNoCancelMessageResults yesNoCancelResult = 
            await Dialogs.SendYesNoCancelRequest(
                Resources.Resources.SimulationDefinition_Dialog_Title_DeleteAllEntries,
                Resources.Resources.SimulationDefinition_Dialog_Body_DeleteAllEntries, 
                "messageId");

        return yesNoCancelResult.Result;
    }

    public async Task<YesNoCancelDialogResult> ConfirmDeletingSingleDefinition()
    {
        YesNoCancelMessageResults yesNoCancelResult = 
            await Dialogs.SendYesNoCancelRequest(
                Resources.Resources.SimulationDefinition_Dialog_Title_DeleteSingleEntry,
                Resources.Resources.SimulationDefinition_Dialog_Body_DeleteSingleEntry,
                "messageId");

        return yesNoCancelResult.Result;
    }
}
