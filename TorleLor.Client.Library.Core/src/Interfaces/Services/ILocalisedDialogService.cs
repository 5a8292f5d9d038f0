/*
 * Declares three awaitable prompts: one returns an InputDialogResult, and two return
 * YesNoCancelDialogResult values.
 */
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;
namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface ILocalisedDialogService
    {
        Task<InputDialogResult> RequestDefinitionIdentifier();
        Task<YesNoCancelDialogResult> ConfirmDeletingAllDefinitions();
        Task<YesNoCancelDialogResult> ConfirmDeletingSingleDefinition();
    }
}
