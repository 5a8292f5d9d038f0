/*
 * Abstract base for the simulation-models page of the item flyout menu. It passes every service
 * unchanged to FunctionsFlyoutViewModel and reports its menu type as SimulationModels.
 */
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.ViewModels.Flyouts;

public abstract class SimulationModelsFlyoutViewModel : FunctionsFlyoutViewModel
{
    protected SimulationModelsFlyoutViewModel(
        TorleLor.Editor.Interfaces.Services.ICacheService cacheService,
        IBasicDialogService dialogService,
        IMessenger messenger,
        IEditorItemServiceManager editorItemServiceManager,
        IEditorMacroSNameGenerator editorMacroSNameGenerator,
        IEditorItemPropertiesService editorItemPropertiesService)
        : base(cacheService, dialogService, messenger, editorItemServiceManager, editorMacroSNameGenerator, editorItemPropertiesService)
        {
        }

    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.SimulationModels;
    /// <summary>
    /// Returns true for every EditorFunction, so this level applies no template-type filtering.
    /// </summary>
    protected override bool IsCorrectTemplateType(EditorFunction function) => true;
}
