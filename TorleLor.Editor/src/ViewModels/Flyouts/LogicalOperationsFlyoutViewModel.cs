using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Base for logical operation menus; it only forwards its services to FunctionsFlyoutViewModel.
/// </summary>
public abstract class LogicalOperationsFlyoutViewModel(
    ICacheService cacheService,
    IBasicDialogService dialogService,
    IMessenger messenger,
    IEditorItemServiceManager editorItemServiceManager,
    IEditorMacroSNameGenerator editorMacroSNameGenerator,
    IEditorItemPropertiesService editorItemPropertiesService)
    : FunctionsFlyoutViewModel(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService);
