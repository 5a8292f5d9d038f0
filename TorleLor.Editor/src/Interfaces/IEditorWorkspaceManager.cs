/*
 * Holds the current workspace and raises WorkspaceChanged with an IEditorWorkspace. It exposes
 * view models for the preview layer, the flyout menus and the main menu. It also holds the flyout
 * margin and receives busy and flyout-margin messages through the messenger's IRecipient contract.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using CommunityToolkit.Mvvm.Messaging;

namespace TorleLor.Editor.Interfaces;

public interface IEditorWorkspaceManager : IRecipient<WorkspaceIsBusyMessage>, IRecipient<ChangeFlyoutMarginMessage>
{
    IEditorWorkspace? CurrentWorkspace { get; set; }
    event EventHandler<IEditorWorkspace>? WorkspaceChanged;
    
    Margin FlyoutMargin { get; set; }

    IPreviewLayerViewModel PreviewLayerViewModel { get; }
    IEditorItemFlyoutMenuViewModel EditorItemFlyoutMenuViewModel { get; }
    ISettingsFlyoutMenuViewModel SettingsFlyoutMenuViewModel { get; }
    IMacroEditorMainMenuViewModel MainMenuViewModel { get; }
    Task ActivateWorkspace(EditorPageWrapper pageWrapper, IEditorWorkspace workspace);

    /// <summary>
    /// The item flyout opens either for a given workspace item or by menu type.
    /// </summary>
    void OpenItemSelectionFlyout(IEditorWorkspaceItem item);
    void OpenItemSelectionFlyout(EditorItemFlyoutMenuType menuType);
    void CloseFlyouts();
}
