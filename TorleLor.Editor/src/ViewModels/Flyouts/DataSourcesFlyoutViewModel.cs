/*
 * Abstract base with no members of its own, forwarding its six constructor services unchanged to
 * FunctionsFlyoutViewModel.
 */
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.ViewModels.Flyouts;
using CommunityToolkit.Mvvm.Messaging;

/// <summary>
/// Its constructor has the same shape as the arithmetic base, so both can be built from one set of
/// services.
/// </summary>
public abstract class DataSourcesFlyoutViewModel(
    ICacheService cacheService,
    IBasicDialogService dialogService,
    IMessenger messenger,
    IEditorItemServiceManager editorItemServiceManager,
    IEditorMacroSNameGenerator editorMacroSNameGenerator,
    IEditorItemPropertiesService editorItemPropertiesService)
    : FunctionsFlyoutViewModel(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService);
