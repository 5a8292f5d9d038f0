/*
 * Abstract base that adds nothing of its own: its primary constructor takes six services and hands
 * them unchanged, in the same order, to FunctionsFlyoutViewModel.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Derived flyouts must supply all six services, since this is the only constructor.
/// </summary>
public abstract class ArithmeticOperationsFlyoutViewModel(
    ICacheService cacheService,
    IBasicDialogService dialogService,
    IMessenger messenger,
    IEditorItemServiceManager editorItemServiceManager,
    IEditorMacroSNameGenerator editorMacroSNameGenerator,
    IEditorItemPropertiesService editorItemPropertiesService)
    : FunctionsFlyoutViewModel(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService);
