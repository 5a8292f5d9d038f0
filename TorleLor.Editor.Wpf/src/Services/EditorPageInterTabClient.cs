/*
 * Supplies Dragablz with the windows that receive editor page tabs torn out of a tab control. Each
 * new host is a fresh container window whose view model is built from newly created preview,
 * settings, item flyout and main menu view models plus the shared page, workspace and messenger
 * services. Container windows stay in a list until Dragablz reports that their last tab is gone;
 * the reference is then dropped and the window closes.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.ViewModels;
using TorleLor.Editor.Windows;
using Dragablz;
using System.Diagnostics;
using System.Windows;

namespace TorleLor.Editor.Services;

public class EditorPageInterTabClient : IInterTabClient
{
    private readonly List<MacroPageTabContainerWindow> _OpenTabWindows = [];
    private readonly IActivePagesService          _ActivePagesService;
    private readonly IEditorWorkspaceService      _EditorWorkspaceService;
    private readonly IPreviewLayerViewModelFactory      _PreviewLayerViewModelFactory;
    private readonly IEditorItemFlyoutMenuViewModelFactory   _EditorItemFlyoutMenuViewModelFactory;
    private readonly ISettingsFlyoutMenuViewModelFactory _SettingsFlyoutMenuViewModelFactory;
    private readonly IMacroEditorMainMenuViewModelFactory    _MainMenuViewModelFactory;
    private readonly IMessenger                     _Messenger;

    public EditorPageInterTabClient(IActivePagesService activePagesService, IEditorWorkspaceService editorWorkspaceService, IPreviewLayerViewModelFactory previewLayerViewModelFactory, IEditorItemFlyoutMenuViewModelFactory editorItemFlyoutMenuViewModelFactory, ISettingsFlyoutMenuViewModelFactory settingsFlyoutMenuViewModelFactory, IMacroEditorMainMenuViewModelFactory mainMenuViewModelFactory, IMessenger messenger)
    {
        _ActivePagesService             = activePagesService;
        _EditorWorkspaceService         = editorWorkspaceService;
        _PreviewLayerViewModelFactory   = previewLayerViewModelFactory;
        _EditorItemFlyoutMenuViewModelFactory  = editorItemFlyoutMenuViewModelFactory;
        _SettingsFlyoutMenuViewModelFactory = settingsFlyoutMenuViewModelFactory;
        _MainMenuViewModelFactory       = mainMenuViewModelFactory;
        _Messenger                      = messenger;
    }

    /// <summary>
    /// The interTabClient argument Dragablz passes in, not this instance, is what the new view
    /// model receives.
    /// </summary>
    public INewTabHost<Window> GetNewHost(IInterTabClient interTabClient, object partition, TabablzControl source)
    {
        var window = new MacroPageTabContainerWindow();
        var previewViewModel = _PreviewLayerViewModelFactory .CreateViewModel();
        var settingsVM       = _SettingsFlyoutMenuViewModelFactory.CreateViewModel();
        var itemFlyoutVM     = _EditorItemFlyoutMenuViewModelFactory .CreateViewModel();
        var mainMenuVM       = _MainMenuViewModelFactory.CreateViewModel();
        var win              = new MacroPageTabContainerViewModel(_ActivePagesService, interTabClient, _EditorWorkspaceService, previewViewModel, itemFlyoutVM, settingsVM, mainMenuVM, _Messenger);

        window.DataContext = win;
        // Tracked here until TabEmptiedHandler removes it.
        _OpenTabWindows.Add(window);

        // The host pairs the window with its tab control, which Dragablz moves the dragged tab
        // into.
        return new NewTabHost<Window>(window, window.PagesTabablzControl);
    }

    public TabEmptiedResponse TabEmptiedHandler(TabablzControl tabControl, Window window)
    {
        Trace.TraceInformation("Tab window closed, because no tabs were left");

        // Windows of other types were never added to the list, so only the removal is skipped for
        // them.
        if(window is MacroPageTabContainerWindow tabWindow)
        {
            _OpenTabWindows.Remove(tabWindow);
            Trace.TraceInformation("Tab window reference was removed");
        }
        // Every emptied window is closed, whatever its type.
        return TabEmptiedResponse.CloseWindowOrLayoutBranch;
    }

}
