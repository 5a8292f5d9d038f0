/*
 * Extends the common communication service with access to localised dialogs.
 */
using SiMon_Common.Interfaces.Services;

namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface IClientCommunicationService : ICommunicationService
    {
        ILocalisedDialogService LocalisedDialogs { get; }
    }
}
