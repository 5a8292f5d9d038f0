/*
 * Declares a flyout's header text and icon and its workspace-manager registration, by call or by
 * message. It also declares async initialisation with optional data that returns a success flag,
 * an async CanClose query and a Closing step.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.ViewModels.Flyouts;
public interface IFlyoutViewModel : IRecipient<SetWorkspaceManagerMessage>
{
    string FlyoutHeader { get; }
    DialogIconKind FlyoutHeaderIcon { get; }
    void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager);
    Task<bool> InitialiseFlyoutData(object? data = null);
    Task<bool> CanClose();
    Task Closing();
}
