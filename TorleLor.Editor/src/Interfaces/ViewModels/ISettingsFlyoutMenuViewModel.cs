using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;

namespace TorleLor.Editor.Interfaces.ViewModels;

/// <summary>
/// The settings flyout menu of a workspace manager; it opens and closes its pages on the open and
/// close settings flyout messages.
/// </summary>
public interface ISettingsFlyoutMenuViewModel : IFlyoutMenuViewModel,
    IRecipient<OpenEditorSettingsFlyoutMessage>,
    IRecipient<CloseEditorSettingsFlyoutMessage>
{
}
